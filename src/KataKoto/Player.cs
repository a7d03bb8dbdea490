/*
 * Moves and presents the player block, which rolls one panel length at a time across the stage.
 * Move parks pivotMove on the bottom edge on the side of the move, reparents the view to it and
 * tweens a 90° turn. When the turn completes, the view goes back to pivotCenter, the position
 * snaps to whole units and the downward panel is found again. The isMoving flag makes Move drop
 * input while a roll, turn or warp is running, and the two bottom-panel properties expose the
 * panels that faced down after the last two updates. Setup places the player and resets the view.
 */
using System;
using System.Collections;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.Playables;

namespace TelvaBex.KataKoto
{
    public class Player : MonoBehaviour
    {
        [SerializeField]
        PlayerView view;
        [SerializeField]
        Transform pivotCenter;
        [SerializeField]
        Transform pivotMove;
        [SerializeField]
        float normalRotateDuration = 0.3f, feverRotateDuration = 0.2f;
        [SerializeField]
        GameObject moveEffect;

        [SerializeField]
        PlayableDirector director;
        [SerializeField]
        PlayableAsset entryAsset, clearAsset, gameOverAsset;
        /// <summary>
        /// Index into MoveSE, advanced after each move so the two sounds alternate 0, 1, 0 and so
        /// on.
        /// </summary>
        int seIdx;
        static readonly string[] MoveSE =
        {
            "se007", "se008"
        };

        float rotateDuration = 0.3f;

        /// <summary>
        /// Starts as an empty delegate, so Move can invoke it without a null check when nothing
        /// subscribes.
        /// </summary>
        System.Action OnMoveFinished = () => { };

        ReactiveProperty<bool> isMoving = new ReactiveProperty<bool>();

        ReactiveProperty<PanelResult> previousBottomPanel = new ReactiveProperty<PanelResult>();
        ReactiveProperty<PanelResult> currentBottomPanel = new ReactiveProperty<PanelResult>();

        public float RotateDuration { get { return rotateDuration; } }

        public IReadOnlyReactiveProperty<bool> IsMoving
        {
            get { return isMoving; }
        }

        public IReadOnlyReactiveProperty<PanelResult> PreviousBottomPanel
        {
            get { return previousBottomPanel; }
        }

        public IReadOnlyReactiveProperty<PanelResult> CurrentBottomPanel
        {
            get { return currentBottomPanel; }
        }

        public IObservable<Unit> OnMoveFinishedAsObservable()
        {
            return Observable.FromEvent(h => OnMoveFinished += h, h => OnMoveFinished -= h);
        }

        public void Initialize(GameModel gameModel)
        {
            view.Initialize();

            // プレイヤーのパネル色設定
            SingletonMonoBehaviour<GameData>.Instance.SelectedTextureData
                .DistinctUntilChanged()
                .Where(data => data != null)
                .Subscribe(data =>
                {
                    view.UpdatePanelTexture(data.texture);
                })
                .AddTo(this);
        }

        public void Setup(StageStructureData stageStructureData)
        {
            int row = stageStructureData.startRow;
            int column = stageStructureData.startColumn;
            // Row maps to x and column to z, one Panel.Length per cell; the 0.5 lift puts the
            // center half a panel above the board.
            var pos = new Vector3(row * Panel.Length, 0, column * Panel.Length);
            transform.localPosition = pos + new Vector3(0, 0.5f, 0);
            transform.localEulerAngles = Vector3.zero;

            view.Setup(stageStructureData.panelData);

            // The view is put back under pivotCenter with a zero pose, so the first Move starts
            // from a neutral orientation.
            view.transform.SetParent(pivotCenter);
            view.transform.localPosition = Vector3.zero;
            view.transform.localEulerAngles = Vector3.zero;
            rotateDuration = normalRotateDuration;

            SetBottomPanel();
        }

        public IEnumerator PlayEntryAnim()
        {
            pivotCenter.gameObject.SetActive(true);
            director.playableAsset = entryAsset;
            director.Play();
            // Suspends the calling coroutine until the director is no longer playing the timeline.
            yield return new WaitWhile(() => director.state == PlayState.Playing);
        }
        public IEnumerator PlayClearAnim()
        {
            director.playableAsset = clearAsset;
            director.Play();
            yield return new WaitWhile(() => director.state == PlayState.Playing);
            // The block is hidden and its scale reset after the timeline ends, so a later
            // PlayEntryAnim starts from normal scale.
            pivotCenter.gameObject.SetActive(false);
            pivotCenter.transform.localScale = Vector3.one;
        }

        public IEnumerator PlayGameOverAnim()
        {
            director.playableAsset = gameOverAsset;
            director.Play();
            yield return new WaitWhile(() => director.state == PlayState.Playing);
            pivotCenter.gameObject.SetActive(false);
            pivotCenter.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Completes on its first step after recoloring every panel to the fever color and
        /// switching to the shorter roll duration.
        /// </summary>
        public IEnumerator SetUpFeverMode(Color color)
        {
            foreach (var panel in view.Panels)
            {
                panel.SetColor(color);
            }
            SpeedUp();
            yield break;
        }

        public void SetUpDefaultMode()
        {
            foreach (var panel in view.Panels)
            {
                // Each panel returns to the color stored in its own data.
                var color = panel.Data.color;
                panel.SetColor(color);
            }
            SpeedDefault();
        }

        public void SpeedUp()
        {
            rotateDuration = feverRotateDuration;
        }

        public void SpeedDefault()
        {
            rotateDuration = normalRotateDuration;
        }

        public void Rotate(float rotAngle)
        {
            isMoving.Value = true;

            var seq = DOTween.Sequence();
            var qua = Quaternion.AngleAxis(rotAngle, Vector3.up);
            // Multiplying on the left applies the turn about the parent's up axis after the
            // current local rotation.
            qua *= view.transform.localRotation;
            seq.Append(view.transform.DOLocalRotateQuaternion(qua, 0.5f));
            seq.OnComplete(() =>
            {
                isMoving.Value = false;
            });
            seq.Play();
        }

        public void Warp(Sequence sequence)
        {
            isMoving.Value = true;
            sequence.OnComplete(() =>
            {
                SetBottomPanel();
                var effectPos = currentBottomPanel.Value.Position;
                Instantiate(moveEffect, effectPos, Quaternion.identity);
                isMoving.Value = false;
            });
            sequence.Play();
        }

        public void Move(Vector3 direction)
        {
            // Input arriving during a roll is dropped, not queued.
            if (isMoving.Value)
                return;

            var pivotPos = pivotMove.localPosition;
            // For example, direction (1, 0, 0) puts the pivot at (0.5, -0.5, 0), the bottom edge
            // on the +x side, so the block tips over that edge.
            pivotPos.x = direction.x * Panel.HalfLength;
            pivotPos.y = -Panel.HalfLength;
            pivotPos.z = direction.z * Panel.HalfLength;
            pivotMove.localPosition = pivotPos;

            view.transform.SetParent(pivotMove);

            var rotDirection = pivotMove.eulerAngles;
            // A move along z turns about x and a move along x turns about z; for direction (1, 0,
            // 0), z becomes -90, which rotates the block's top toward +x around that edge.
            rotDirection.x = Mathf.Round(90f * direction.z);
            rotDirection.z = Mathf.Round(90f * -direction.x);

            isMoving.Value = true;
            SingletonMonoBehaviour<SEPlayer>.Instance.PlayOneShot(MoveSE[seIdx]);
            seIdx = (seIdx + 1) % MoveSE.Length;
            pivotMove.DOLocalRotate(rotDirection, rotateDuration)
                .SetEase(Ease.OutQuart)
                .OnComplete(() =>
                {
                    // SetParent keeps the world pose here, so the rolled offset now appears in the
                    // view's local position under pivotCenter.
                    view.transform.SetParent(pivotCenter);
                    pivotMove.localEulerAngles = Vector3.zero;

                    var playerPos = transform.localPosition;
                    // The offset is folded into the player position and rounded to absorb tween
                    // float error; for example, 2 + 0.9999 becomes 3.
                    playerPos.x = Mathf.Round(playerPos.x + view.transform.localPosition.x);
                    playerPos.z = Mathf.Round(playerPos.z + view.transform.localPosition.z);
                    transform.localPosition = playerPos;
                    view.transform.localPosition = Vector3.zero;
                    view.transform.localScale = Vector3.one;

                    SetBottomPanel();
                    var effectPos = currentBottomPanel.Value.Position;
                    Instantiate(moveEffect, effectPos, Quaternion.identity);
                    isMoving.Value = false;

                    // Fired after isMoving is cleared, so a listener can start the next move right
                    // away.
                    OnMoveFinished();
                });
        }

        void SetBottomPanel()
        {
            // A panel counts as the bottom face when its world y is at least a quarter panel below
            // pivotCenter, and the first match in view.Panels wins.
            var threshold = pivotCenter.position.y - Panel.HalfLength / 2;

            Panel panel = null;
            foreach (var _panel in view.Panels)
            {
                if (_panel.transform.position.y <= threshold)
                {
                    panel = _panel;
                    break;
                }
            }

            var panelResult = new PanelResult();
            panelResult.Name = panel.name;
            panelResult.Data = panel.Data;
            panelResult.Position = panel.transform.position;
            // Shifting current into previous before assigning lets subscribers compare the panel
            // just left with the one just reached.
            previousBottomPanel.Value = currentBottomPanel.Value;
            currentBottomPanel.Value =  panelResult;
        }

        void OnDrawGizmos()
        {
            var origColor = Gizmos.color;

            // The placement cube is drawn only outside play mode, and each pivot sphere is drawn
            // whenever that transform is assigned.
            if (!Application.isPlaying)
            {
                Gizmos.color = new Color(1f, 1f, 1f, 0.5f);
                Gizmos.DrawCube(transform.position, Vector3.one);
            }

            if (pivotCenter)
            {
                Gizmos.color = Color.gray;
                Gizmos.DrawSphere(pivotCenter.position, 0.05f);
            }

            if (pivotMove)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawSphere(pivotMove.position, 0.05f);
            }
            Gizmos.color = origColor;
        }
    }
}
