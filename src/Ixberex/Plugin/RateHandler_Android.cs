/*
 * On Android, a review request opens RatePanel as a top panel, and the rating page opens through
 * SocialMgr.
 */
namespace Ixberex.Plugin
{
    public class RateHandler_Android : RateHandler
	{
		public override void RequestReview()
		{
			TMonoSingleton<UIMgr>.S.OpenTopPanel(EngineUI.RatePanel, null);
		}

		public override void OpenRatingPage()
		{
			TSingleton<SocialMgr>.S.OpenMarketRatePage();
		}
	}
}
