/*
 * Holds the fever and speed-up gimmick state as reactive properties: the last erased panel, the
 * same-panel combo count, the remaining effect time and the current play mode. Writers go through
 * the Set methods, while readers subscribe to the read-only views. Initialize resets everything to
 * no panel, zero and Normal.
 */
using UniRx;

namespace TelvaBex.KataKoto
{
    public class GimmickModeModel
    {
        /// <summary>
        /// Consecutive same-panel erasures needed to start fever; the HUD gauge divides the count
        /// by this value to get its fill.
        /// </summary>
        public static readonly int FeverActivateCount = 5;

        public static readonly float SpeedUpEffectiveTime = 10.0f;

        public static readonly float FeverEffectiveTime = 10.0f;

        public enum PlayMode
        {
            Normal,
            Fever,
            SpeedUp,
        }

        private ReactiveProperty<PanelData> panel = new ReactiveProperty<PanelData>();

        private ReactiveProperty<int> comboCount = new ReactiveProperty<int>();

        private ReactiveProperty<float> leftTime = new ReactiveProperty<float>();

        private ReactiveProperty<PlayMode> playMode = new ReactiveProperty<PlayMode>();

        public IReadOnlyReactiveProperty<PanelData> Panel { get { return this.panel;} }

        public IReadOnlyReactiveProperty<int> ComboCount { get { return this.comboCount; } }

        public IReadOnlyReactiveProperty<float> LeftTime { get { return this.leftTime; } }

        public IReadOnlyReactiveProperty<PlayMode> Mode { get { return this.playMode; } }

        public void Initialize()
        {
            this.panel.Value = null;
            this.comboCount.Value = 0;
            this.leftTime.Value = 0f;
            this.playMode.Value = PlayMode.Normal;
        }

        public void SetPanel(PanelData value)
        {
            this.panel.Value = value;
        }

        public void SetComboCount(int value)
        {
            // Force-notifies so subscribers hear every set even when the count is unchanged, e.g.
            // a reset from 0 to 0 after fever starts.
            this.comboCount.SetValueAndForceNotify(value);
        }

        public void SetLeftTime(float value)
        {
            this.leftTime.Value = value;
        }

        public void SetPlayMode(PlayMode value)
        {
            this.playMode.Value = value;
        }
    }
}
