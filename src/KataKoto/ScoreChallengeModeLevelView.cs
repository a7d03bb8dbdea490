/*
 * Level list for challenge scores. It shows the overall high score total, then adds one entry per
 * level with a labelled button and a stars-earned counter. A click stores the level in
 * GameData.SelectLevel, adds the detail scene through the scene loader and hides this canvas. The
 * canvas returns when a scene pop leaves no stacked scene. The pop handler is added in Start and
 * removed in OnDestroy if the sequencer still exists.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace TelvaBex.KataKoto
{
    public class ScoreChallengeModeLevelView : MonoBehaviour
    {
        [SerializeField]
        private GameObject rootcanvas;

        [SerializeField]
        private Text totalScoreView;

        [SerializeField]
        private GameObject prefab;

        [SerializeField]
        private Transform contetnsParent;

        [SerializeField]
        private SimpleSceneLoader sceneLoader;

        private static readonly string LevelFormat = "LEVEL {0}";

        private void Start()
        {
            int totalScore = ScoreDataHolder.Instance.GetChallengeTotalHiScore();
            totalScoreView.text = string.Format("{0}", totalScore);

            StageLevelData[] array = StageDataHolder.Instance.StageLevelDataArray;
            for (int i = 0; i < array.Length; i++)
            {
                StageLevelData data = array[i];
                // Copied to a local so each click handler keeps its own level.
                int level = data.level;

                var instance = Instantiate(prefab, contetnsParent);

                var contentsPrefabHolder = instance.GetComponent<ContentsPrefabHolder>();
                var contents = contentsPrefabHolder.CreateContents();
                var button = instance.GetComponentInChildren<Button>();
                var txt = instance.GetComponentInChildren<Text>();
                txt.text = string.Format(LevelFormat, level);

                //レベルボタン
                button.OnClickAsObservable()
                    .ThrottleFirst(System.TimeSpan.FromSeconds(0.5))
                    .Subscribe(_ =>
                    {
                        GameData.Instance.SelectLevel = level;
                        sceneLoader.AddScene();
                        rootcanvas.SetActive(false);
                    })
                    .AddTo(this);

                // Three stars per stage: 4 stages with 7 earned display "7 / 12".
                int achieveCount = ScoreDataHolder.Instance.GetAchievedStarCount(level);
                int starMax = data.stageDataArray.Length * 3;
                var detailText = contents.GetComponentInChildren<Text>();
                detailText.text = string.Format("{0} / {1}", achieveCount, starMax);
            }

            CustomSceneSequencer.Instance.OnPopScene += OnPopScene;
        }

        private void OnDestroy()
        {
            if (!CustomSceneSequencer.IsNullInstance)
            {
                CustomSceneSequencer.Instance.OnPopScene -= OnPopScene;
            }
        }

        private void OnPopScene(string sceneName)
        {
            // The canvas comes back only when the stack is empty, so popping one of several
            // stacked scenes keeps it hidden.
            if (!CustomSceneSequencer.Instance.IsExistsStackScene())
            {
                rootcanvas.SetActive(true);
            }
        }
    }
}
