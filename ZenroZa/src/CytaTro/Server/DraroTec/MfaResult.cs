/*
 * Carries the outcome of an MFA step for one named document: provider, return code and extra text.
 * It is either created empty or filled from metadata values read from an RUDataSet.
 */
using CytaTro.Utils;
using System;

namespace CytaTro.Server.DraroTec
{
    public class MfaResult
    {
        public string DocumentName { get; private set; }
        public MfaReturnCode ReturnCode { get; private set; }
        public MfaProvider Provider { get; private set; }
        public string AdditionalInformation { get; set; }
        public bool Cancel { get; set; }

        public MfaResult()
        {
        }

        public MfaResult(RUDataSet dset, string documentName)
        {
            var providerString = SharedUtils.GetMetaDataTableValue(dset, SharedUtils.METADATA_MFA_CONFIGURED_PROVIDER);
            // Missing, empty or unparsable provider text becomes NotAvailable instead of throwing;
            // Enum.TryParse also accepts numeric text.
            Provider = string.IsNullOrEmpty(providerString) || !Enum.TryParse(providerString, out MfaProvider prov)
                ? MfaProvider.NotAvailable
                : prov;
            var returnCodeString = SharedUtils.GetMetaDataTableValue(dset, SharedUtils.METADATA_MFA_RETURN_CODE);
            // The return code falls back to NotAvailable the same way.
            ReturnCode = string.IsNullOrEmpty(returnCodeString) || !Enum.TryParse(returnCodeString, out MfaReturnCode rc)
                ? MfaReturnCode.NotAvailable
                : rc;
            AdditionalInformation = SharedUtils.GetMetaDataTableValue(dset, SharedUtils.METADATA_MFA_ADDITIONAL_INFORMATION);
            DocumentName = documentName;
        }
    }
}
