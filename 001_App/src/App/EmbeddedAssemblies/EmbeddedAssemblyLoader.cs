using System;
using System.IO;
using System.Reflection;

namespace App.EmbeddedAssemblies
{
	internal sealed class EmbeddedAssemblyLoader
	{
		private static readonly Assembly embeddedAssembly;

		/// <summary>
		/// Runs once, before the resolver is registered; if no resource is named exactly as the
		/// program, the field stays null.
		/// </summary>
		static EmbeddedAssemblyLoader()
		{
			if (embeddedAssembly == null)
			{
				Assembly executingAssembly = Assembly.GetExecutingAssembly();
				string assemblyName = executingAssembly.GetName().Name;
				string[] manifestResourceNames = executingAssembly.GetManifestResourceNames();
				for (int i = 0; i < manifestResourceNames.Length; i++)
				{
					string text = manifestResourceNames[i];
					if (assemblyName == text)
					{
						Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(assemblyName);
						byte[] assemblyBytes = ResourceDecoder.Decode(manifestResourceStream);
						embeddedAssembly = Assembly.Load(assemblyBytes);
						break;
					}
				}
			}
		}

		internal static void RegisterResourceResolver()
		{
			AppDomain currentDomain = AppDomain.CurrentDomain;
			// Each call adds another handler, so call this once.
			currentDomain.ResourceResolve += new ResolveEventHandler(OnResourceResolve);
		}

		private static Assembly OnResourceResolve(object sender, ResolveEventArgs args)
		{
			// Null tells the runtime this library cannot supply the resource, including when no
			// library was loaded.
			if (embeddedAssembly != null)
			{
				string[] manifestResourceNames = embeddedAssembly.GetManifestResourceNames();
				for (int i = 0; i < manifestResourceNames.Length; i++)
				{
					string text = manifestResourceNames[i];
					if (text != args.Name)
					{
						continue;
					}
					return embeddedAssembly;
				}
				return null;
			}
			return embeddedAssembly;
		}
	}
}
