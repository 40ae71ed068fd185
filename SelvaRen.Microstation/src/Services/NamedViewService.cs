using System;
using System.Collections.Generic;
using System.Linq;
using Bentley.DgnPlatformNET;
using SelvaRen.Microstation.Adapters;
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Microstation.Services
{
    /// <summary>
    /// Provides logic to retrieve and analyze named views in DGN models.
    /// </summary>
    public class NamedViewService : INamedViewService
    {
        /// <summary>
        /// Scans all models in the given DGN file and extracts all named views, avoiding duplicates.
        /// </summary>
        /// <param name="file">The CAD file, expected to be a DgnFileAdapter.</param>
        /// <returns>A distinct collection of NamedViewInfo.</returns>
        public IEnumerable<NamedViewInfo> GetAllNamedViews(ICADFile file)
        {
            if (!(file is DgnFileAdapter adapter))
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);

            DgnFile dgnFile = adapter.OriginalFile;
            ModelIndexCollection modelIndexCollection = dgnFile.GetModelIndexCollection();
            // Views are keyed by name using ordinal, case-sensitive equality, so the first view
            // with a given name wins. Names differing only by case are kept as separate entries.
            var namedViewDictionary = new Dictionary<string, NamedViewInfo>();

            foreach (ModelIndex modelIndex in modelIndexCollection)
            {
                if (modelIndex == null) continue;

                DgnModel model = dgnFile.LoadRootModelById(out _, modelIndex.Id);
                // The views come from the model's file rather than from the model itself. Every
                // loaded model therefore returns the same collection, and the dictionary is what
                // stops duplicates across models.
                NamedViewCollection namedViews = model.GetDgnFile().GetNamedViews();

                foreach (NamedView nv in namedViews)
                {
                    // A null view name is stored under the empty string, so every unnamed view
                    // collapses into a single entry.
                    string name = nv.Name ?? "";
                    if (!namedViewDictionary.ContainsKey(name))
                    {
                        namedViewDictionary[name] = new NamedViewInfo
                        {
                            Name = name
                        };
                    }
                }
            }

            return namedViewDictionary.Values;
        }

        /// <summary>
        /// Gets all named views where the name contains the word "untitled". Comparison should be case insensitive.
        /// </summary>
        /// <param name="file">The CAD file, expected to be a DgnFileAdapter.</param>
        /// <returns>A collection of NamedViewInfo matching the criteria.</returns>
        public IEnumerable<NamedViewInfo> GetUntitledViews(ICADFile file)
        {
            if (!(file is DgnFileAdapter adapter))
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);

            // The filter runs on the de-duplicated views. The empty-string entry made from unnamed
            // views never matches.
            var allNamedViews = GetAllNamedViews(file);
            var filteredViews = new List<NamedViewInfo>();

            foreach (var namedView in allNamedViews)
            {
                var namedViewString = namedView.Name;
                // This is a substring test, so "Untitled2" and "MyUNTITLEDview" both match.
                if (!string.IsNullOrEmpty(namedViewString) &&
                    namedViewString.IndexOf("untitled", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    filteredViews.Add(new NamedViewInfo
                    {
                        Name = namedViewString
                    });
                }
            }

            return filteredViews;
        }

        /// <summary>
        /// Returns a list of named views whose names contain not exactly one word from the approved words list.
        /// Comparison should be case insensitive.
        /// </summary>
        /// <param name="file">The CAD file, expected to be a DgnFileAdapter.</param>
        /// <param name="approvedWords">List of approved words.</param>
        /// <returns>Collection of NamedViewApprovedWordInfo.</returns>
        public IEnumerable<NamedViewApprovedWordInfo> GetViewsWithInvalidApprovedWords(ICADFile file, IEnumerable<string> approvedWords)
        {
            if (!(file is DgnFileAdapter adapter))
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);

            var invalidViews = new List<NamedViewApprovedWordInfo>();
            // The approved words are materialised once here so a lazy sequence is not
            // re-enumerated for every view.
            var approvedWordsList = approvedWords.ToList();

            var allNamedViews = GetAllNamedViews(file);

            foreach (var namedView in allNamedViews)
            {
                var namedViewString = namedView.Name ?? "";
                var matchedWords = new List<string>();

                foreach (var word in approvedWordsList)
                {
                    // Matching is by case-insensitive substring, so overlapping words can both
                    // match. For example, with the approved words "Plan" and "Planning", the view
                    // "PlanningView" gets a count of 2 and is reported. An empty approved word
                    // matches every name.
                    if (namedViewString.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        matchedWords.Add(word);
                    }
                }

                // Views with no approved word are reported as well as views with several, so a
                // count of 0 also marks a view invalid.
                if (matchedWords.Count != 1)
                {
                    invalidViews.Add(new NamedViewApprovedWordInfo
                    {
                        Name = namedViewString,
                        ApprovedWordCount = matchedWords.Count,
                        ContainedApprovedWords = matchedWords
                    });
                }
            }

            return invalidViews;
        }
    }
}
