/*
 * Turns a touch drag into a stream of board directions. The pressed handler records where the drag
 * starts. Each frame while a pointer is down, the distance from that anchor is converted to
 * centimeters. Once that distance reaches swipeThreshold, the drag is snapped to one of four board
 * directions and the anchor moves to the current point. Direction is force-notified every frame
 * while a pointer is down and set to zero on release, so subscribers also see repeated values.
 */
using System;
using System.Diagnostics;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace TelvaBex.KataKoto
{
    public class PlayerInput : MonoBehaviour
    {
        static readonly string LogPrefix = "<PlayerInput> ";
        /// <summary>
        /// Pixels divided by dpi gives inches, and multiplying by 2.54 gives cm.
        /// </summary>
        static readonly float CmPerInch = 2.54f;

        /// <summary>
        /// Drag length in centimeters needed before a direction is emitted; at 326 dpi, 0.5 cm is
        /// about 64 pixels.
        /// </summary>
        [SerializeField, Header("[Unit: cm]")]
        float swipeThreshold = 0.5f;

        ReactiveProperty<Vector3> direction = new ReactiveProperty<Vector3>();
        public IReadOnlyReactiveProperty<Vector3> Direction { get { return direction; } }

        Vector2 pressedPos = Vector2.zero;

        /// <summary>
        /// Under ConditionalAttribute, calls to this are dropped unless UNITY_EDITOR or
        /// DEVELOPMENT_BUILD is defined, and the body is empty.
        /// </summary>
        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
        static void LogFormat(string format, params object[] args)
        {
        }

        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
        static void LogWarningFormat(string format, params object[] args)
        {
        }

        public void Initialize(GameModel gameModel)
        {
            // 初回の押下
            GetComponent<InputGesture>().OnPointerPressedAsObservable()
            .Select(e =>
            {
                // The pointer stream is typed as EventArgs, so the args are cast back to read the
                // pointer list.
                return e.EventArgs as TouchScript.PointerEventArgs;
            })
            .Subscribe(e =>
            {
                pressedPos = e.Pointers[0].Position;
            })
            .AddTo(this);

            this.UpdateAsObservable()
                .Where(_ => TouchScript.TouchManager.Instance.PressedPointers.Count > 0)
                .Subscribe(e =>
                {
                    var pointer = TouchScript.TouchManager.Instance.PressedPointers[0];
                    var currentPos = pointer.Position;
                    var delta = currentPos - pressedPos;

                    var distanceCm = Vector2.Distance(currentPos, pressedPos);
                    // Screen.dpi can be 0 on some devices; 160 dpi, the Android baseline, is used
                    // then so the distance stays finite.
                    distanceCm /= Screen.dpi > 0 ? Screen.dpi : 160f;
                    distanceCm *= CmPerInch;

                    if (distanceCm >= swipeThreshold)
                    {
                        var adj = RawVecToAdjustedDir(delta);
                        // 移動指示の変更はここだけ
                        direction.SetValueAndForceNotify(adj);
                        // Moving the anchor means a long drag emits again each time another
                        // swipeThreshold is covered.
                        pressedPos = currentPos;
                    }
                    else
                    {
                        // Re-sends the unchanged value so subscribers still get one notification
                        // per frame while the pointer is held.
                        direction.SetValueAndForceNotify(direction.Value);
                    }
                })
                .AddTo(this);

            // 解放検知
            GetComponent<InputGesture>().OnPointerReleasedAsObservable()
                .Subscribe(e =>
                {
                    // Releasing a pointer forces a zero direction, so a held direction does not
                    // outlive the touch.
                    direction.SetValueAndForceNotify(Vector3.zero);
                })
                .AddTo(this);
        }

        Vector3 RawVecToAdjustedDir(Vector3 rawVec)
        {
            rawVec.Normalize();

            // Angle of the screen delta with y up, in [-π, π], where each quarter maps to one
            // board axis: [0, 90°) gives +x, [90°, 180°] gives +z, [-90°, 0) gives -z and [-180°,
            // -90°) gives -x. For example, a drag of (10, 5) has an angle of about 0.46 rad, so it
            // gives +x.
            var dRot = Mathf.Atan2(rawVec.y, rawVec.x);
            var adjusted = Vector3.zero;

            if (-Mathf.PI <= dRot && dRot < -Mathf.PI / 2f)
            {
                adjusted.x = -1f;
            }
            else if (-Mathf.PI / 2f <= dRot && dRot < 0)
            {
                adjusted.z = -1f;
            }
            else if (0 <= dRot && dRot < Mathf.PI / 2f)
            {
                adjusted.x = 1f;
            }
            else if (Mathf.PI / 2f <= dRot && dRot <= Mathf.PI)
            {
                adjusted.z = 1f;
            }

            return adjusted;
        }
    }
}
