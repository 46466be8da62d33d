/*
 * Answers a compatibility check synchronously: whatever arguments arrive, the service returns a
 * one-element array holding only the success result of the compatibility test.
 */
using ArchitectureLayer.Services;
using DD.SysDev.Architecture;


namespace CommonServices.Common
{
    class CheckCompatibilityData : SynchronousService
    {
        private const string SERVICE_ID = "CheckCompatibilityData";

        private readonly IDeviceBrick device;

        /// <summary>
        /// Registers under the fixed service id, with the given brick as the owner.
        /// </summary>
        public CheckCompatibilityData(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            device = serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            return new object[] { DD.SysDev.System.CompatibilityTestResult.SUCCESS };
        }
    }
}
