/*
 * A singleton that holds app-wide play selections: the game mode, challenge level, selected level
 * and stage, and current progress. It also exposes the selected texture and the star count as
 * reactive values. On Start it loads save data through the SaveLoadManager on the same GameObject
 * and fills ScoreDataHolder with the saved scores. It then restores progress, style and volumes,
 * updates the login counters, sends analytics when the total login days grew, and saves.
 */
using System;
using UniRx;
using UnityEngine;

namespace TelvaBex.KataKoto
{
    /// <summary>
    /// アプリ全体で使われるデータの設定場所
    /// </summary>
    public class GameData : SingletonMonoBehaviour<GameData>
    {
        private GameMode gameMode;
        public GameMode PlayGameMode
        {
            get => gameMode;
            set => gameMode = value;
        }

        private ChallengeLevel challengeLevel;
        public ChallengeLevel PlayChallengeLevel
        {
            get => challengeLevel;
            set => challengeLevel = value;
        }

        /// <summary>
        /// The presenter can only be set; GetGameModel returns null until one has been assigned.
        /// </summary>
        private GamePresenter gamePresenter;
        public GameModel GetGameModel
        {
            get
            {
                if (gamePresenter == null)
                {
                    return null;
                }

                return gamePresenter.GetGameModel;
            }
        }

        /// <summary>
        /// MVPが生成されるたびに呼ばれる
        /// </summary>
        public GamePresenter Presenter
        {
            set
            {
                gamePresenter = value;
            }
        }

		/// <summary>
		/// Subscribers are told when SetTextureData stores a new value; until then the property
		/// holds its default value.
		/// </summary>
		private ReactiveProperty<PanelTextureData> selectedTextureData = new ReactiveProperty<PanelTextureData>();
        public IReadOnlyReactiveProperty<PanelTextureData> SelectedTextureData
        {
            get => selectedTextureData;
        }

        private int selectLevel = 1;
        public int SelectLevel
        {
            get => selectLevel;
            set => selectLevel = value;
        }

		private int selectStageIndex = 0;
		public int SelectStageIndex
		{
			get => selectStageIndex;
			set => selectStageIndex = value;
		}

        /// <summary>
        /// This value changes only through SetStarCount, and ReactiveProperty does not notify
        /// subscribers when the same value is set again.
        /// </summary>
        private IntReactiveProperty starCount = new IntReactiveProperty(0);
        public IReadOnlyReactiveProperty<int> StarCount
        {
            get => starCount;
        }

        private int currentLevel = 1;
        public int CurrentLevel
        {
            get => currentLevel;
            set => currentLevel = value;
        }

        private int currentStage = 1;
        public int CurrentStage
        {
            get => currentStage;
            set => currentStage = value;
        }

        private SaveLoadManager saveLoadManager;
        /// <summary>
        /// The manager is fetched lazily from this GameObject; a null result is not cached, so
        /// GetComponent runs again on the next access.
        /// </summary>
        public SaveLoadManager GetSaveLoadManager
        {
            get
            {
                if (saveLoadManager == null)
                {
                    saveLoadManager = GetComponent<SaveLoadManager>();
                }
                return saveLoadManager;
            }
        }

        public void SetTextureData(PanelTextureData data)
        {
            selectedTextureData.Value = data;
        }

        public void SetStarCount(int value)
        {
            starCount.Value = value;
        }

        /// <summary>
        /// 指定の位置が最新ステージかどうかを返す
        /// </summary>
        public bool IsLatestStage(int level, int stage)
        {
            // A later level counts whatever its stage; the same level needs the stage at or past the
            // current one. With current 2-3, (2,3), (3,5) and (3,1) count, but (2,2) does not.
            return level > CurrentLevel || (level == CurrentLevel && stage >= CurrentStage);
        }

        public void LoadData()
        {
            // This needs a SaveLoadManager on this object and live ScoreDataHolder,
            // StyleDataHolder, SEPlayer and BGMPlayer instances.
            var saveData = GetSaveLoadManager.GetSaveData;

            var challengeData = saveData.challengeModeScores;
            var survivalData = saveData.survivalModeScores;
            // Scores must be loaded before SetStarCount below, because the star total is read back
            // from ScoreDataHolder.
            ScoreDataHolder.Instance.LoadSaveData(challengeData, survivalData);

            // 現在のレベルとステージ
            this.CurrentLevel = saveData.currentLevel;
            this.CurrentStage = saveData.currentStage;

            // チャレンジ用のスタイル名
            var styleData = StyleDataHolder.Instance.GetStyleData(saveData.currentStyleName);
            SetTextureData(styleData);

            // 星の取得数
            SetStarCount(ScoreDataHolder.Instance.GetTotalStarCount());

            SEPlayer.Instance.SEMasterVolume = saveData.seVolume;
            BGMPlayer.Instance.MasterVolume = saveData.bgmVolume;

        }

        // ゲーム開始時に呼ぶ
        void Start()
        {
            // LoadData runs first so the holders are filled before the login data is updated and
            // saved.
            LoadData();
            var saveData = GetSaveLoadManager.GetSaveData;

            // The total is read before and after UpdateLoginData; for example, a change from 4 to
            // 5 sends 5 along with the streak, while an unchanged total sends nothing.
            int lastTotalLoginCount     = saveData.totalLocalLoginCount;
            LocalLoginCheck.UpdateLoginData(saveData, DateTime.Now);
            int currentTotalLoginCount  = saveData.totalLocalLoginCount;
            if(currentTotalLoginCount > lastTotalLoginCount) 
            {
                // 総ログイン日数が変わっていたら記録更新
                AnalyticsTracker.SendTotalLoginCount(saveData.totalLocalLoginCount);
                // 連続ログイン日数も送る
                AnalyticsTracker.SendContinuityLoginCount(saveData.continuityLocalLoginCount);
            }
            // The save runs on every start, whether or not the login counts changed.
            GetSaveLoadManager.Save();
        }
    }
}
