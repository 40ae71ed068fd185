using System.Collections.Generic;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="CellValidator"/>.
    /// </summary>
    public interface ICellValidator
    {
        (bool IsValid, IEnumerable<string> UnapprovedCells, string Details) ValidateCells(IEnumerable<ModelCellsInfo> cellInfo, IEnumerable<string> approvedCells);
    }
}
