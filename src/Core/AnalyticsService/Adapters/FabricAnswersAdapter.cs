// Stand-in for Fabric Answers, which is not rebuilt: its events are written to the log.
namespace Assets.Core.AnalyticsService.Adapters {
    internal class FabricAnswersAdapter : LogAdapter {

        protected override string ServiceName {get {return "Fabric Answers";}}
    }
}
