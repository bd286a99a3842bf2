/*
 * iOS rating goes through native functions linked into the app binary itself via "__Internal".
 * Review requests and the sandbox check call those functions, while OpenRatingPage does nothing.
 */
using System.Runtime.InteropServices;

namespace Ixberex.Plugin
{
    public class RateHandler_iOS : RateHandler
	{
		[DllImport("__Internal")]
		extern static private void Ixberex_Rate_RequestReview();

		[DllImport("__Internal")]
		extern static private bool Ixberex_Rate_IsInSandbox();

		public override void RequestReview()
		{
			Ixberex_Rate_RequestReview();
		}

		public override void OpenRatingPage()
		{
		}

		public override bool IsInSandbox()
		{
			return Ixberex_Rate_IsInSandbox();
		}


	}
}
