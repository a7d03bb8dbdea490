// Stand-in for the SocialWorker plugin (SWorker.SocialWorker), the device's share sheet: prints what
// would be shared once it has checked that the image file exists.
using System;
using System.IO;

namespace SWorker
{
	public enum SocialWorkerResult
	{
		Success,
		Error,
	}

	public static class SocialWorker
	{
		public static void CreateChooser(string message, string imagePath, Action<SocialWorkerResult> onResult)
		{
			bool found = File.Exists(imagePath);
			Console.WriteLine(found ? $"Share: {message} {imagePath}" : $"Share: image missing: {imagePath}");
			onResult?.Invoke(found ? SocialWorkerResult.Success : SocialWorkerResult.Error);
		}
	}
}
