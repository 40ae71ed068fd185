/*
 * Level checks on a design file: every level name in it, and one UnusedLevelsInfo record for the
 * whole file.
 */
using System.Collections.Generic;
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Microstation.Services
{
    /// <summary>
    /// The checks of <see cref="LevelService"/>.
    /// </summary>
    public interface ILevelService
    {
        IEnumerable<string> GetAllLevels(ICADFile file);
        UnusedLevelsInfo GetUnusedLevelsCount(ICADFile file);
    }
}
