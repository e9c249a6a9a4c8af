/*
 * Holds one string constant naming the DraroTec configuration application.
 */
namespace CytaTro.Server.DraroTec.Client
{
    public class DraroTecConfigConstants
    {
        public const string DRAROTEC_CONFIG_APPLICATION = "DraroTec";
    }
}
