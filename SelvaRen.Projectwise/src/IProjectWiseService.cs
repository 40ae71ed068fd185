/*
 * ProjectWise client operations: setup and teardown, login, listing data sources, picking a
 * document, and copying it out as a returned string.
 */
using System.Collections.Generic;

namespace SelvaRen.Projectwise
{
    public interface IProjectWiseService
    {
        void Cleanup();

        string CopyOutDocument(int projectId, int documentId);

        List<string> GetDataSources();

        bool Initialize();

        bool Login();

        /// <summary>
        /// Because the ids are ref, the method can both read the ids passed in and write back new
        /// ones.
        /// </summary>
        bool SelectDocument(ref int projectId, ref int documentId);
    }
}
