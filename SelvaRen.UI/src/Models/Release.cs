/*
 * Data classes for release notes: a list of releases, each with a version, a date and changes
 * grouped into new features, improvements and bug fixes; every list starts empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace SelvaRen.UI.Models
{
	public class ReleaseNotes
	{
		public List<Release> Releases { get; set; } = [];
	}

	public class Release
	{
		public string? Version { get; set; }
		public DateTime Date { get; set; }
		public ReleaseChanges? Changes { get; set; }
	}

	public class ReleaseChanges
	{
		public List<string> NewFeatures { get; set; } = [];
		public List<string> Improvements { get; set; } = [];
		public List<string> BugFixes { get; set; } = [];
	}
}
