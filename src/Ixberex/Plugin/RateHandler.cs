/*
 * In the base rating handler, every method does nothing and IsInSandbox returns false; the
 * platform subclasses override these.
 */
using Ixberex.Plugin;

namespace Ixberex.Plugin
{
    public class RateHandler
	{
		public RateHandler()
		{

		}

		virtual public void RequestReview()
		{
			
		}

		virtual public void OpenRatingPage()
		{
		}

		virtual public bool IsInSandbox()
		{
			return false;
		}
	}
}
