// Stand-in for the licence server's activation-code check: it refuses every code.
namespace Licence
{
    public static class LicenceServer
    {
        public const string Refused = "激活码无效";

        // Checks an activation code for a device; returns whether it is accepted and, if not, why.
        public static bool CheckActivationCode(string code, string deviceId, out string reason)
        {
            reason = Refused;
            return false;
        }
    }
}
