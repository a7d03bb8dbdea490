/*
 * Plays one-shot sound effects by file name through the SEPlayer singleton. It can use the
 * serialized name or one of two fixed names, and does nothing when the player is absent.
 */
using UnityEngine;


namespace TelvaBex.KataKoto
{
    /// <summary>
    /// 単純に SE を再生するだけのスクリプト
    /// Button に仕込む想定
    /// </summary>
    public class SimpleSoundPlayer : MonoBehaviour
    {
        // Settings
        [SerializeField]
        string filename;

        // 基本的な戻りの音 
        static readonly string backSE = "se002";

        // 基本的な押下時の音音 
        static readonly string enterSE = "se004";

        public void PlaySE() => Play(filename);

        public void PlayBackSE() => Play(backSE);

        public void PlayEnterSE() => Play(enterSE);

        public void Play(string filename)
        {
            if (SingletonMonoBehaviour<SEPlayer>.IsNullInstance) return; // SEPlayで設定が無効になっている場合
            SingletonMonoBehaviour<SEPlayer>.Instance.PlayOneShot(filename);
        }
    }
}
