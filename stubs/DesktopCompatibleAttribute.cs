// Stand-in for the Compact Framework designer's attribute, which no package serves; it only marks a
// component as usable on the desktop and has no behaviour of its own.
using System;

namespace Microsoft.CompactFramework.Design
{
	/// <summary>
	/// Marks a component as compatible with the desktop designer.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class DesktopCompatibleAttribute : Attribute
	{
		public DesktopCompatibleAttribute(bool compatible)
		{
		}
	}
}
