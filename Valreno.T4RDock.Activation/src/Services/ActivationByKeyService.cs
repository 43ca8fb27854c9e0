/*
 * Activates a licence key online through the licence-store agent and reports the outcome as an
 * ActivationResultModel rather than as an exception.
 */
using System;
using System.Threading.Tasks;
using Sp.Agent;
using Valreno.T4RDock.Services.Logger;

namespace Valreno.T4RDock.Activation.Services
{
    public enum ActivationResult
    {
        Succeed,
        Failed
    }

    public class ActivationResultModel
    {
        public ActivationResult State { get; set; }
        public string Message { get; set; }
    }

    public class ActivationByKeyService
    {
        /// <summary>
        /// Activates the key online with the licence server; a refusal gives Failed with the server's message.
        /// </summary>
        public async Task<ActivationResultModel> ActivateAppsAsync(string activationKey)
        {
            try
            {
                // The activation call blocks, so it runs on a pool thread and the caller's thread
                // stays free while it waits.
                await Task.Run(() => SpAgent.Product.Activation.OnlineActivate(activationKey));
                return new ActivationResultModel { State = ActivationResult.Succeed };
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine("ErrId:5e0b8d71-2c6a-4f39-b8d4-91a7c3e2f604\nOnline activation failed", ex, LogMessageType.Error);
                return new ActivationResultModel { State = ActivationResult.Failed, Message = ex.Message };
            }
        }
    }
}
