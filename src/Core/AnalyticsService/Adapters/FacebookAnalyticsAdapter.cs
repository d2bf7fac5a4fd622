// Stand-in for Facebook Analytics, which is not rebuilt: its events are written to the log.
namespace Assets.Core.AnalyticsService.Adapters {
    internal class FacebookAnalyticsAdapter : LogAdapter {

        protected override string ServiceName {get {return "Facebook Analytics";}}
    }
}
