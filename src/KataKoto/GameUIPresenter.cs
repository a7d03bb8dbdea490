/*
 * Binds a game model's reactive values to the on-screen HUD and plays the game-end and fever wipe
 * animations. Initialize must run first. It looks up each widget from the view and subscribes to
 * the model's state, time, score, combo, stage and fever streams. Every subscription is tied to
 * this component's lifetime with AddTo. It also stores the combo score text in a field that
 * GameEndAnimation later hides and restores, so that coroutine depends on Initialize having run.
 * Each switch into fever mode drives the gauge display and starts a coroutine that plays the wipe
 * director until fever ends or the timeline stops.
 */
using System.Collections;
using DG.Tweening;
using TelvaBex.KataKoto;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace TelvaBex.KataKoto
{
    public class GameUIPresenter : MonoBehaviour
    {
        [SerializeField]
        private GameUIView view = default;

        [SerializeField]
        private ComboTextData comboTextData = default;

        /// <summary>
        /// Kept as a field, unlike the other widgets, because GameEndAnimation toggles it outside
        /// Initialize; it stays null until Initialize assigns it.
        /// </summary>
        private TMP_Text comboScoreText;

        public void Initialize(GameModel gameModel)
        {
            // Shows the HUD again on each switch to Reset, which is what brings it back after
            // GameEndAnimation hides it. DistinctUntilChanged means consecutive Reset values
            // reopen it only once.
            gameModel.State.DistinctUntilChanged().Where(state => state == GameState.Reset).Subscribe(_ =>
                {
                    view.gameObject.SetActive(true);
                }).AddTo(this);

            var timeHeader = view.GetUI<TMP_Text>("TimeTextHeader");
            // The countdown is shown only in Survival mode; in other modes the header is hidden
            // and no time subscription is made.
            var activeTime = gameModel.Mode == GameMode.Survival;
            timeHeader.gameObject.SetActive(activeTime);
            if (activeTime)
            {
                var timeText = view.GetUI<TMP_Text>("TimeText");
                gameModel.RemainTime.DistinctUntilChanged().Subscribe(remainSec =>
                    {
                        // Pads to three digits, e.g. 7 seconds shows as 007.
                        timeText.text = string.Format("{0:d3}", remainSec);
                    }).AddTo(this);
            }

            var scoreText = view.GetUI<TMP_Text>("ScoreText");
            gameModel.Score.DistinctUntilChanged().Subscribe(value =>
                {
                    scoreText.text = string.Format("{0}", value);
                }).AddTo(this);

            var comboCountText = view.GetUI<TMP_Text>("ComboCountText");
            var comboSuffix = view.GetUI<TMP_Text>("ComboSuffix");
            var comboWordText = view.GetUI<TMP_Text>("ComboWordText");
            comboScoreText = view.GetUI<TMP_Text>("ComboScoreText");
            {
                // Captured once so each new combo word slides from the same start point, not from
                // wherever the previous tween left it.
                var comboWordStartPos = comboWordText.rectTransform.localPosition;
                // Combos of one or less are not shown; the count display updates only from 2
                // upward.
                gameModel.ComboCount.DistinctUntilChanged().Where(value => value > 1).Subscribe(value =>
                {
                    comboCountText.text = string.Format("{0}", value);
                    var size = comboCountText.rectTransform.sizeDelta;
                    // Resizes the rect to the text's preferred width so it matches the new number
                    // of digits.
                    size.x = comboCountText.preferredWidth;
                    comboCountText.rectTransform.sizeDelta = size;
                    // Pops the count by multiplying its current scale by 1.5 (1 becomes 1.5), then
                    // DOScale shrinks it back to 1 over 0.2 seconds.
                    comboCountText.rectTransform.localScale *= 1.5f;
                    comboCountText.rectTransform.DOScale(1, 0.2f);

                    var nextText = comboTextData.GetComboText(value);
                    // The word slides in only when the tier text changes, so counts within the
                    // same tier just update the number.
                    if (comboWordText.text != nextText)
                    {
                        comboWordText.text = nextText;
                        // The word is reset to its start point before tweening; it then moves
                        // right by its own width plus 36, e.g. a 200-wide word ends 236 units to
                        // the right.
                        comboWordText.rectTransform.localPosition = comboWordStartPos;
                        var dest = comboWordStartPos;
                        dest.x += comboWordText.rectTransform.sizeDelta.x + 36;
                        comboWordText.rectTransform.DOLocalMove(dest, 0.2f).SetEase(Ease.OutCubic);
                    }

                    var score = ScoreCalculator.CalcComboScore(value);
                    // Adds thousands separators, e.g. 12500 shows as +12,500.
                    comboScoreText.text = string.Format("+{0:#,0}", score);
                }).AddTo(this);

                gameModel.ComboTime.DistinctUntilChanged().Subscribe(value =>
                {
                    // ComboTime acts as a fade: it is clamped to 0..1 and used as the alpha of all
                    // four combo texts, so 0.4 gives 40% opacity and 3.2 gives full opacity. While
                    // the combo is 1 or less, the texts are made invisible whatever the time.
                    var alpha = gameModel.ComboCount.Value > 1 ? Mathf.Clamp(value, 0f, 1f) : 0f;
                    comboCountText.alpha = alpha;
                    comboSuffix.alpha = alpha;
                    comboWordText.alpha = alpha;
                    comboScoreText.alpha = alpha;
                }).AddTo(this);

                if (gameModel.Mode == GameMode.Survival)
                {
                    // Survival only: each combo count that maps to a bonus time spawns a pooled
                    // "+N" popup under AdditionalTimeParent.
                    var comboTimePool = Utility.FindComponentInChildren<PrefabObjectPool>("AdditionalTimeParent");
                    var survivalModeStageData = SingletonMonoBehaviour<StageDataHolder>.Instance.GetStageData(gameModel.ChallengeLevel.Value);
                    var comboTimeData = survivalModeStageData.comboTimeData;
                    // Counts whose bonus is 0 or less are filtered out, so no popup appears for
                    // them.
                    gameModel.ComboCount.DistinctUntilChanged().Select(value => comboTimeData.GetComboTime(value)).Where(value => value > 0).Subscribe(time =>
                    {
                        var obj = comboTimePool.GetAvailableObj();
                        var text = obj.GetComponent<TMP_Text>();
                        text.text = string.Format("+{0}", time);
                    }).AddTo(this);
                }
            }

            var wanpakuGauge = view.GetUI<Image>("Gauge");
            var wanpakuModel = gameModel.FeverModel;
            // Fills the gauge in proportion to progress toward fever (3 of 5 fills it to 0.6),
            // then flashes it to white and back to the current panel's colour, twice.
            System.Action countItUp = () => 
                {
                    var value = wanpakuModel.ComboCount.Value;
                    var panel = wanpakuModel.Panel.Value;
                    wanpakuGauge.fillAmount = (float)value / GimmickModeModel.FeverActivateCount;
                    if (panel != null)
                    {
                        var endColor = panel != null ? panel.color : Color.white;
                        endColor.a = 1f;
                        var seq = DOTween.Sequence().SetLoops(2);
                        seq.Append(wanpakuGauge.DOColor(Color.white, 0.06f));
                        seq.Append(wanpakuGauge.DOColor(endColor, 0.06f));
                        seq.Play();
                    }
                };
            // There is no DistinctUntilChanged here because SetComboCount force-notifies, so a
            // repeated equal count still refills and flashes the gauge. Combo count drives the
            // gauge only in Normal mode.
            wanpakuModel.ComboCount.Where(_ => wanpakuModel.Mode.Value == GimmickModeModel.PlayMode.Normal).Subscribe(_ =>
                {
                    countItUp();
                }).AddTo(this);

            var gaugeFlash = view.GetUI<Image>("GaugeFlash");
            // A single endless yoyo fade is built once and then restarted or paused as the mode
            // changes, rather than being recreated; it is killed with this presenter.
            var fadeSeq = DOTween.Sequence()
                    .SetLoops(-1, LoopType.Yoyo)
                    .Append(gaugeFlash.DOFade(1,1f));
            Disposable.Create(() => fadeSeq.Kill()).AddTo(this);
            wanpakuModel.Mode.DistinctUntilChanged().Subscribe(mode => 
                {
                    // SpeedUp falls to the default case and leaves the flash and the gauge colour
                    // as they are.
                    switch(mode)
                    {
                    default:
                        break;
                    case GimmickModeModel.PlayMode.Fever:
                        fadeSeq.Restart();
                        gaugeFlash.gameObject.SetActive(true);
                        var panel = wanpakuModel.Panel.Value;
                        var color = panel != null ? panel.color : Color.white;
                        color.a = 1f;
                        // The gauge takes the fever panel's colour at full alpha, or white when no
                        // panel is set.
                        wanpakuGauge.color = color;
                        break;
                    case GimmickModeModel.PlayMode.Normal:
                        // Pausing alone would leave the flash at whatever alpha the fade had
                        // reached, so alpha is zeroed before it is hidden.
                        fadeSeq.Pause();
                        var flashColor = gaugeFlash.color;
                        flashColor.a = 0f;
                        gaugeFlash.color = flashColor;
                        gaugeFlash.gameObject.SetActive(false);
                        break;
                    }
                }).AddTo(this);

            // During fever the gauge shows remaining time instead of combo progress, e.g. 4 of 10
            // seconds left fills it to 0.4. The mode filters mean only one of the two
            // subscriptions writes fillAmount in each mode.
            wanpakuModel.LeftTime.Where(_ => wanpakuModel.Mode.Value == GimmickModeModel.PlayMode.Fever).Subscribe(value =>
                {
                    wanpakuGauge.fillAmount = value / GimmickModeModel.FeverEffectiveTime;
                }).AddTo(this);

            var stageText = view.GetUI<TMP_Text>("StageText");
            // StageIndex is zero-based, so 1 is added for display: index 0 shows as STAGE 1.
            gameModel.StageIndex.DistinctUntilChanged().Select(value => value + 1).Subscribe(value =>
                {
                    var mode = gameModel.Mode;
                    switch(mode)
                    {
                    case GameMode.Challenge:
                        {
                            var level = gameModel.StageLevel.Value;
                            stageText.text = string.Format("LEVEL {0}  STAGE {1}", level, value);
                        }
                        break;
                    // Any mode other than Challenge is labelled as Survival.
                    default:
                    case GameMode.Survival:
                        {
                            var level = gameModel.ChallengeLevel.Value;
                            var survivalModeStageData = SingletonMonoBehaviour<StageDataHolder>.Instance.GetStageData(level);
                            var max = survivalModeStageData.stageCount;
                            stageText.text = string.Format("STAGE {0} / {1}", value, max);
                        }
                        break;
                    }
                }).AddTo(this);

            // Starts a wipe coroutine on each entry into fever; the coroutine stops by itself when
            // fever ends.
            gameModel.FeverModel.Mode.DistinctUntilChanged().Where(value => value == GimmickModeModel.PlayMode.Fever).Subscribe(_ =>
                {
                    StartCoroutine(WipeOutAnimation(gameModel));
                }).AddTo(this);

            // The pause screen opens only during Play; the ad screen below additionally stays
            // closed during fever.
            view.OnClickButton("PauseButton").Where(_ => gameModel.State.Value == GameState.Play).Subscribe(_ =>
                {
                    SingletonMonoBehaviour<CustomSceneSequencer>.Instance.PushScene("GamePause");
                }).AddTo(this);

            view.OnClickButton("AdButton").Where(_ => gameModel.State.Value == GameState.Play).Where(_ => gameModel.FeverModel.Mode.Value != GimmickModeModel.PlayMode.Fever).Subscribe(_ =>
                {
                    SingletonMonoBehaviour<CustomSceneSequencer>.Instance.PushScene("GameWatchAd");
                }).AddTo(this);
        }

        /// <summary>
        /// Plays the game-end timeline with COMPLETE or GAMEOVER and waits until it stops, plus 0.4
        /// seconds. It then hides the timeline and the whole HUD and re-enables the combo score
        /// text for the next game. It needs Initialize to have set comboScoreText.
        /// </summary>
        public IEnumerator GameEndAnimation(bool gameClear)
        {
            comboScoreText.gameObject.SetActive(false);
            view.GameEndDirector.gameObject.SetActive(true);
            var gameEndText = view.GetUI<TMP_Text>("GameEndText");
            gameEndText.text = gameClear ? "COMPLETE" : "GAMEOVER";
            // Yields one frame after activating the director, so its state is first checked after
            // it has had a frame to start.
            yield return null;
            var director = view.GameEndDirector;
            yield return new WaitUntil(() => director.state != PlayState.Playing);
            yield return new WaitForSeconds(0.4f);
            view.GameEndDirector.gameObject.SetActive(false);
            view.gameObject.SetActive(false);
            comboScoreText.gameObject.SetActive(true);
        }

        private IEnumerator WipeOutAnimation(GameModel gameModel)
        {
            var director = view.WipeOutDirector;
            director.gameObject.SetActive(true);
            director.Play();
            // Ends the wipe early when fever ends, or once the timeline stops, whichever comes
            // first.
            yield return new WaitUntil(() => gameModel.FeverModel.Mode.Value != GimmickModeModel.PlayMode.Fever || director.state != PlayState.Playing);
            director.gameObject.SetActive(false);
        }
    }
}
