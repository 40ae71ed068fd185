/*
 * Scans every cell of every model against an approved cell-name list. It returns the pass flag,
 * the distinct unapproved names sorted, and a per-model list of offending element ids.
 */
using SelvaRen.Microstation.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// Validates cells in the model
    /// </summary>
    public class CellValidator : ICellValidator
    {
        /// <inheritdoc />
        public (bool IsValid, IEnumerable<string> UnapprovedCells, string Details) ValidateCells(
            IEnumerable<ModelCellsInfo> cellInfo,
            IEnumerable<string> approvedCells)
        {
            // Keyed by model name, so models sharing a name share one id list; a model with no
            // unapproved cells gets no entry.
            var unapprovedCellInfos = new Dictionary<string, List<long>>();
            var unapprovedCells = new HashSet<string>();

            foreach (var model in cellInfo)
            {
                foreach (var cell in model.Cells)
                {
                    // approvedCells is not materialized, so each check enumerates it afresh; names
                    // match by default case-sensitive string equality.
                    if (!approvedCells.Contains(cell.CellName))
                    {
                        if (!unapprovedCellInfos.ContainsKey(model.ModelName))
                        {
                            unapprovedCellInfos[model.ModelName] = new List<long>();
                        }
                        unapprovedCellInfos[model.ModelName].Add(cell.ElementId);
                        unapprovedCells.Add(cell.CellName);
                    }
                }
            }

            var details = string.Join(", ", unapprovedCellInfos.Select(model =>
                $"{model.Key}: [{string.Join(", ", model.Value)}]"));

            // Valid exactly when no name was collected; the sort runs when the result is
            // enumerated, e.g. the set {Z, A} yields A then Z.
            return (!unapprovedCells.Any(), unapprovedCells.OrderBy(n => n), details);
        }
    }
}
