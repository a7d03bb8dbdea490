/*
 * Runs the panel gimmicks and the timed fever and speed-up modes by writing to a GimmickModeModel
 * and reacting to its changes. SetUp clears earlier subscriptions and wires two reactions.
 * Entering fever during Play starts stage, player and countdown coroutines, and the stage and
 * player return to default mode when the time runs out. Each finished player move applies the
 * Warp, SpeedUp or Rotate gimmick of the panel under the player. OnPanelErased builds the
 * same-panel combo that triggers fever, while ForceFeverMode enters fever directly.
 */
using System.Collections;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace TelvaBex.KataKoto
{
    public class GimmickModeProc : MonoBehaviour
    {
        private static readonly Vector3 WarpRotateValue = new Vector3(0, 360, 0);
        
        /// <summary>
        /// Shared by every subscription made here. It is cleared rather than disposed, so it keeps
        /// accepting subscriptions after each reset.
        /// </summary>
        CompositeDisposable disposables = new CompositeDisposable();

        /// <summary>
        /// Does nothing if fever is already running or no panel is given. The panel, a zero combo
        /// and the full fever time are set before the mode switch, because the Mode subscriber in
        /// SetUp reads the panel colour and starts a countdown that stops at once if LeftTime is 0.
        /// </summary>
        public static void ForceFeverMode(PanelData panelData, GimmickModeModel model)
        {
            if (model.Mode.Value == GimmickModeModel.PlayMode.Fever)
            {
                return;
            }
            
            if (panelData == null)
            {
                return;
            }

            model.SetPanel(panelData);
            model.SetComboCount(0);
            model.SetLeftTime(GimmickModeModel.FeverEffectiveTime);
            model.SetPlayMode(GimmickModeModel.PlayMode.Fever);
        }

        public void SetUp(GameModel gameModel, StageStructureData stageData, Stage stage, Player player)
        {
            disposables.Clear();
            var model = gameModel.FeverModel;
            // フィーバーモードの準備
            model.Mode.DistinctUntilChanged().Where(_ => gameModel.State.Value == GameState.Play).Where(value => value == GimmickModeModel.PlayMode.Fever).Subscribe(value => 
                {
                    var result = player.CurrentBottomPanel.Value;
                    // The fever colour is read from the model's current panel at the moment the
                    // mode switches.
                    var endColor = model.Panel.Value.color;
                    var stageSetUpFever = Observable.FromCoroutine(_ => stage.SetUpFeverMode(result, endColor));
                    var playerSetUpFever = Observable.FromCoroutine(_ => player.SetUpFeverMode(endColor));
                    // The three coroutines run at the same time. When the countdown completes, it
                    // restores stage and player defaults and returns the model to Normal, which
                    // ends fever for every Mode subscriber.
                    var updateFever = Observable.FromCoroutine(_ => LeftTimeUpdate(model));
                    stageSetUpFever.Subscribe().AddTo(disposables);
                    playerSetUpFever.Subscribe().AddTo(disposables);
                    updateFever.Subscribe(_ => 
                        {
                            stage.SetUpDefaultMode();
                            player.SetUpDefaultMode();
                            model.SetPlayMode(GimmickModeModel.PlayMode.Normal);
                        }).AddTo(disposables);
                }).AddTo(disposables);

            player.OnMoveFinishedAsObservable().Subscribe(_ =>
                {
                    var currentPanelResult = player.CurrentBottomPanel.Value;
                    int row;
                    int column;
                    // Finds the panel under the player and its grid cell; the row and column
                    // select the warp entry for that cell.
                    var panel = stage.GetPanel(currentPanelResult, out row, out column);
                    switch(panel.Data.gimmick)
                    {
                        case PanelData.Gimmick.Warp:
                            var warp = stageData.stageData.GetWarpData(row, column);
                            WarpProc(player, Camera.main.transform, warp, WarpRotateValue);
                            break;
                        case PanelData.Gimmick.SpeedUp:
                            SpeedUpSequence(model, player);
                            break;
                        case PanelData.Gimmick.Rotate:
                            player.Rotate(90f);
                            SingletonMonoBehaviour<SEPlayer>.Instance.PlayOneShot("se023");
                            break;
                    }
                }).AddTo(disposables);
        }

        /// <summary>
        /// An erased panel continues the combo when it matches the stored panel or none is stored;
        /// otherwise it starts a new combo of 1. Reaching FeverActivateCount, for example on the
        /// fifth matching erase in a row, starts fever and resets the count to 0.
        /// </summary>
        public void OnPanelErased(PanelResult result, GimmickModeModel model)
        {
            // フィーバータイム中はコンボ処理は無視
            if (model.Mode.Value == GimmickModeModel.PlayMode.Fever)
            {
                return;
            }

            if (model.Panel.Value == null || model.Panel.Value == result.Data)
            {
                var count = model.ComboCount.Value;
                ++count;
                if (count >= GimmickModeModel.FeverActivateCount)
                {
                    // Time is set before the mode so the countdown started by the Mode
                    // subscription in SetUp finds a positive LeftTime; at 0 its loop would end at
                    // once.
                    model.SetLeftTime(GimmickModeModel.FeverEffectiveTime);
                    model.SetPlayMode(GimmickModeModel.PlayMode.Fever);
                    count = 0;
                }

                model.SetPanel(result.Data);
                model.SetComboCount(count);
            }
            else
            {
                // 違う色の場合は新規で開始
                model.SetPanel(result.Data);
                model.SetComboCount(1);
            }
        }

        void OnDestroy()
        {
            disposables.Clear();
        }

        private void WarpProc(Player player, Transform camera, WarpGimmickData warpData, Vector3 warpRotateValue)
        {
            // ワープ前後の位置を考慮して移動する
            var offset = warpData.to - warpData.from;
            // Converts the grid offset to a local move of Panel.Length per cell, with rows on x
            // and columns on z; an offset of 2 rows and -1 column moves by (2, 0, -1) times
            // Panel.Length.
            var move = new Vector3(offset.row * Panel.Length, 0, offset.column * Panel.Length);
            var seq = DOTween.Sequence();
            seq.OnPlay(() => 
                {
                    SingletonMonoBehaviour<SEPlayer>.Instance.PlayOneShot("se021");
                });
            // The player spins and shrinks to nothing, moves while invisible, then spins and grows
            // back. Each stage takes 0.5 seconds, 1.5 seconds in all.
            seq.Append(player.transform.DOLocalRotate(warpRotateValue, 0.5f, RotateMode.FastBeyond360));
            seq.Join(player.transform.DOScale(Vector3.zero, 0.5f));
            var localPos = player.transform.localPosition;
            var destination = localPos + move;
            seq.Append(player.transform.DOLocalMove(destination, 0.5f)).AppendCallback(() => 
                {
                    SingletonMonoBehaviour<SEPlayer>.Instance.PlayOneShot("se022");
                });
            seq.Append(player.transform.DOLocalRotate(warpRotateValue, 0.5f, RotateMode.FastBeyond360));
            seq.Join(player.transform.DOScale(Vector3.one, 0.5f));
            player.Warp(seq);

            // The camera moves by the same offset, starting after the 0.5-second shrink and
            // arriving as the player's move finishes.
            var worldSeq = DOTween.Sequence();
            var worldPos = Camera.main.transform.position + move;
            worldSeq.SetDelay(0.5f);
            worldSeq.Append(Camera.main.transform.DOLocalMove(worldPos, 0.5f));
            worldSeq.Play();
        }

        /// <summary>
        /// Each hit resets the timer to the full speed-up duration. If speed-up is already running,
        /// its existing per-frame countdown simply continues with the new time; otherwise a new
        /// countdown is started.
        /// </summary>
        private void SpeedUpSequence(GimmickModeModel model, Player player)
        {
            // フィーバー中は無視
            if (model.Mode.Value == GimmickModeModel.PlayMode.Fever)
            {
                return;
            }

            model.SetLeftTime(GimmickModeModel.SpeedUpEffectiveTime);
            player.SpeedUp();
            SingletonMonoBehaviour<SEPlayer>.Instance.PlayOneShot("se024");
            // すでにスピードアップの動かしがあった場合はすり替えるだけ
            if (model.Mode.Value != GimmickModeModel.PlayMode.SpeedUp)
            {
                // The mode is set to SpeedUp right after this subscribe call, before the first
                // Update reaches TakeWhile, so the countdown is not cut off at once. Any later
                // change of mode away from SpeedUp ends it on the next frame.
                this.UpdateAsObservable().TakeWhile(value => 
                {
                    return model.Mode.Value == GimmickModeModel.PlayMode.SpeedUp;
                }).Subscribe(value => 
                {
                    var leftTime = model.LeftTime.Value;
                    leftTime -= Time.deltaTime;
                    leftTime = Mathf.Max(0f, leftTime);
                    model.SetLeftTime(leftTime);
                    // At zero the player's speed is restored and the mode returns to Normal, which
                    // also ends this subscription through TakeWhile.
                    if (leftTime <= 0f)
                    {
                        player.SpeedDefault();
                        model.SetPlayMode(GimmickModeModel.PlayMode.Normal);
                    }
                }).AddTo(disposables);
                model.SetPlayMode(GimmickModeModel.PlayMode.SpeedUp);
            }
        }

        /// <summary>
        /// Lowers LeftTime by the frame time once per frame, clamped at 0, and finishes when it
        /// reaches 0; 10 seconds at 60 frames per second lasts about 600 frames. Finishing triggers
        /// the fever exit wired in SetUp.
        /// </summary>
        private IEnumerator LeftTimeUpdate(GimmickModeModel model)
        {
            while(model.LeftTime.Value > 0)
            {
                var current = model.LeftTime.Value;
                current -= Time.deltaTime;
                current = Mathf.Max(0f, current);
                model.SetLeftTime(current);
                yield return null;
            }
        }
    }
}
