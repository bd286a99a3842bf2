/*
 * In the editor, a review request opens RatePanel, and opening the rating page only logs a
 * message.
 */
namespace Ixberex.Plugin
{
    public class RateHandler_Editor : RateHandler
	{
		public override void RequestReview()
		{
			TMonoSingleton<UIMgr>.S.OpenTopPanel(EngineUI.RatePanel, null);
		}

		public override void OpenRatingPage()
		{
			Log.i("No rating page for editor.");
		}
	}
}
