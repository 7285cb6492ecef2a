// Stand-in for the Amazon EC2 host-list service (DescribeInstances): answers from the accounts and instances a run or test gives it.
using System.Collections.Concurrent;

namespace Daldevel.Cloud
{
    /// <summary>
    /// One instance of an EC2 account: its ID, its Name tag, its public DNS name and its state.
    /// </summary>
    public class EC2Instance
    {
        public string InstanceId { get; set; } = string.Empty;

        public string Name { get; set; } = string.Empty;

        public string PublicDnsName { get; set; } = string.Empty;

        public string State { get; set; } = "running";
    }

    public static class EC2HostListService
    {
        private static readonly ConcurrentDictionary<(string AccessKeyId, string Region), (string SecretKey, EC2Instance[] Instances)> accounts = new();

        /// <summary>
        /// Sets the instances an account holds in a region, replacing those set before.
        /// </summary>
        public static void SetAccount(string accessKeyId, string secretKey, string region, params EC2Instance[] instances)
        {
            accounts[(accessKeyId, region)] = (secretKey, instances);
        }

        /// <summary>
        /// The instances of the account in the region; refuses an unknown key or a wrong secret.
        /// </summary>
        public static EC2Instance[] DescribeInstances(string accessKeyId, string secretKey, string region)
        {
            if (!accounts.TryGetValue((accessKeyId ?? string.Empty, region ?? string.Empty), out var account) || account.SecretKey != secretKey)
            {
                throw new UnauthorizedAccessException("AWS was not able to validate the provided access credentials.");
            }

            return account.Instances.ToArray();
        }
    }
}
