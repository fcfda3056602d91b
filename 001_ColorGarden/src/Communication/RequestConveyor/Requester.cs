/*
 * Builds the application's request conveyor by fixing its steps in this order: the communication
 * switch, the repeat step, and the expired-session step.
 */
using ApiCommunication.API.Infra;
using ApiCommunication.API.Infra.Conveyor;

namespace ColorGarden.Communication.RequestConveyor
{
    public class Requester : ApiCommunication.API.Infra.Conveyor.RequestConveyor
    {
        public Requester(
            RepeatRequestConveyorStep repeatStep,
            EnableCommunicationConveyorStep enableCommunicationStep,
            ExpiredSessionTokenRequestConveyorStep expiredSessionTokenStep,
            ApiRequestManager apiRequestManager) : 
            base(apiRequestManager)
        {
            // The array order is the order the base conveyor receives the steps, so reordering
            // changes which step sees a request first.
            Steps = new IRequestConveyorStep[]
            {
                enableCommunicationStep, repeatStep, expiredSessionTokenStep
            };
        }
    }
}
