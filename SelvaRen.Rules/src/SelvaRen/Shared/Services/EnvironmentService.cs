/*
 * Reads the local application data folder, domain, machine and user names from System.Environment
 * on each access; nothing is cached.
 */
using System;

namespace SelvaRen.Shared.Services
{
    public class EnvironmentService : IEnvironmentService
    {
        public string LocalApplicationDataPath => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        public string UserDomainName => Environment.UserDomainName;
        public string MachineName => Environment.MachineName;
        public string UserName => Environment.UserName;
    }
}
