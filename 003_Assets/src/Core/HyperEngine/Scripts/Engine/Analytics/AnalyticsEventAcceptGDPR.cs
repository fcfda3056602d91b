/*
 * Event named GDPR that carries no fields of its own.
 */
namespace Core.HyperEngine.Scripts.Engine.Analytics
{
	public class AnalyticsEventAcceptGDPR : AnalyticsEventBase
	{
		public override string EventName => "GDPR";
	}
}
