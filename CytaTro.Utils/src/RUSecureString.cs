using System.Security.Cryptography;

namespace CytaTro.Utils
{
    /// <summary>
    /// Holds no members.
    /// </summary>
    public class RUSecureString
    {
        
	}
}
