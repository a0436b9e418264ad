// Stand-in for the plugin maker's licence server, which cannot be reached from here: it refuses every serial number.
using System.Threading.Tasks;

namespace LicenseServer
{
    public class LicenseServerClient
    {
        public Task<bool> ValidateAsync(string systemName, string serialNumber, string storeUrl) => Task.FromResult(false);
    }
}
