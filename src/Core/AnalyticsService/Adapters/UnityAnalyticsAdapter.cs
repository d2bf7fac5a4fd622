// Stand-in for Unity Analytics, which is not rebuilt: its events are written to the log.
namespace Assets.Core.AnalyticsService.Adapters {
    internal class UnityAnalyticsAdapter : LogAdapter {

        protected override string ServiceName {get {return "Unity Analytics";}}
    }
}
