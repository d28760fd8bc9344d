// Stand-in for the app framework's (WAF) feature-offer event.
namespace Syromex.AppFramework.Foundation
{
	public delegate void FeatureShowingEventHandler(object sender, FeatureShowingEventArgs e);
}
