/*
 * Wraps a single blob container, picked by the plan's connection string and the AzureContainerName
 * app setting, and reads, writes or deletes blobs in it by name.
 */
using System.Configuration;
using System.IO;
using System.Threading.Tasks;
using Azure.Storage.Blobs;

namespace BLL.Helper
{
    public class AzureStorageManagement
    {
        private readonly BlobContainerClient container;

        // the account is the connection string named after the plan
        public AzureStorageManagement(AzureServicePlanEnum plan)
        {
            // A plan with no matching connection-string entry makes the indexer return null, so
            // this line throws.
            var connectionString = ConfigurationManager.ConnectionStrings[plan.ToString()].ConnectionString;
            container = new BlobContainerClient(connectionString, ConfigurationManager.AppSettings["AzureContainerName"]);
        }

        public async Task Upload(string name, Stream stream)
        {
            // The container is created only here, so reads against a new container fail until the
            // first upload.
            await container.CreateIfNotExistsAsync();
            // Passing true overwrites any blob already stored under the same name.
            await container.GetBlobClient(name).UploadAsync(stream, true);
        }

        public async Task<byte[]> ReadFile(string name)
        {
            var content = await container.GetBlobClient(name).DownloadContentAsync();
            // The whole blob is buffered in memory before being copied into the returned array.
            return content.Value.Content.ToArray();
        }

        public async Task DeleteFile(string name)
        {
            // A missing blob is not an error.
            await container.GetBlobClient(name).DeleteIfExistsAsync();
        }
    }
}
