using System.IO;
using System.Collections;
using UnityEngine;
using SWorker;

namespace TelvaBex
{
    public class RunSocialWorker : MonoBehaviour
    {
        /// <summary>
        /// Allows only one capture at a time; calls made while one is running do nothing.
        /// </summary>
        bool isRunning = false;

        /// <summary>
        /// 実行
        /// </summary>
        public void Run()
        {
            // A random number from 1 to 9999 is added so a repeat share is less likely to pick up
            // an older file of the same name.
            string fileName = "screenshot" + UnityEngine.Random.Range(1, 10000) + ".png";
            StartCoroutine(CaptureScreenshotAndSend(fileName));
        }

        private IEnumerator CaptureScreenshotAndSend(string fileName)
        {
            if (isRunning)
            {
                yield break;
            }
            isRunning = true;

            // A relative name given to CaptureScreenshot is written under persistentDataPath on
            // mobile, so the code waits for the file at this path.
            string filePath = Path.Combine(Application.persistentDataPath, fileName);
            ScreenCapture.CaptureScreenshot(fileName);
            // The capture is written after the frame ends, so the code polls once per frame until
            // the file exists, and gives up after five seconds if it never appears there.
            float giveUpTime = Time.realtimeSinceStartup + 5f;
            while (!File.Exists(filePath) && Time.realtimeSinceStartup < giveUpTime)
                yield return null;

            //送信文章
            string sendMsg = "#ポプテピピック " + "http://www.studio.example/game";

            if (File.Exists(filePath))
                SocialWorker.CreateChooser(sendMsg, filePath, null);
            isRunning = false;
        }
    }
}
