using System.IO;
using Newtonsoft.Json;

namespace Sysato.AspNetCore.WebConsole
{
    class FilePermissionService : Sysato.AspNetCore.WebConsole.Authorization.IPermissionService
    {
        private readonly Microsoft.Extensions.FileProviders.IFileProvider _fileProvider;

        public FilePermissionService(Microsoft.AspNetCore.Hosting.IWebHostEnvironment hostingEnvironment)
        {
            this._fileProvider = hostingEnvironment.ContentRootFileProvider;
        }

        public Authorization.ActionPermissionGroup[] GetAllPermissionGroup()
        {
            var permissions =
                JsonConvert.DeserializeObject<Authorization.ActionPermissionGroup[]>(
                    File.ReadAllText(_fileProvider.GetFileInfo("permission.json").PhysicalPath)
                );
            foreach (var group in permissions)
                foreach (var action in group.Actions)
                {
                    action.FullName = (group.Name + "/" + action.Name).ToLowerInvariant();
                }
            return permissions;
        }
    }
}
