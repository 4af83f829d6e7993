using Microsoft.Office.Tools;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Windows.Forms;
using Bravoro;

namespace Licensing
{
	[GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0"), DebuggerNonUserCode]
	internal sealed class Globals
	{
		private static ThisAddIn addIn;

		private static Factory factory;

		private static RibbonHost ribbon;

		internal static ThisAddIn AddIn
		{
			get
			{
				return Globals.addIn;
			}
			set
			{
				if (Globals.addIn != null)
				{
					throw new NotSupportedException();
				}
				Globals.addIn = value;
			}
		}

		internal static Factory OfficeFactory
		{
			get
			{
				return Globals.factory;
			}
			set
			{
				if (Globals.factory != null)
				{
					throw new NotSupportedException();
				}
				Globals.factory = value;
			}
		}

		internal static RibbonHost Ribbon
		{
			get
			{
				if (object.ReferenceEquals(Globals.ribbon, null))
				{
					Globals.ribbon = new RibbonHost(Globals.factory.GetRibbonFactory());
				}
				return Globals.ribbon;
			}
		}

		private Globals()
		{
		}
	}
}
