/*
 * Hands out component licenses from a static per-type table of LicenseStore objects. At design
 * time GetLicense takes the type's cached store, saves its text or key into the license context
 * and wraps the store in a ProviderLicense. At run time it fills the store's key from the
 * context's saved key or, failing that, from binary-serialized resources in the registered
 * assemblies. GetLicense only finds stores that SetLicense has put in the table, and any exception
 * makes it return null.
 */
using System;
using System.Collections;
using Microsoft.Win32;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Licensing
{
#region ClassloadLicense

	#region Using directives.
	using System.ComponentModel;
	using System.Reflection;
	using System.Runtime.InteropServices;
	#endregion

	[ComVisible(false)]
	internal sealed class ProviderLicense : System.ComponentModel.License
	{
		/// <summary>
		/// When GetLicense creates this license, this is the object cached in LicenseTable, so
		/// Dispose also disposes the cached store.
		/// </summary>
		private LicenseStore store;

		public ProviderLicense(LicenseStore store)
		{
			this.store = store;
		}


		// Returns the current LicenseKey
		public override string LicenseKey
		{
			get
			{
				return store.LicenseKey;
			}
		}

		// Frees the allocated resources, if any, prior to garbage collection.
		public override void Dispose()
		{
			store.Dispose();
		}


		public LicenseStore Entry
		{
			get
			{
				return store;
			}
		}
	}

	[ComVisible(false)]
	internal sealed class RegisteredLicenseProvider : LicenseProvider
	{

		/// <summary>
		/// Keyed by component Type; calling SetLicense again for a type replaces its store.
		/// </summary>
		internal static Hashtable LicenseTable = new Hashtable();
		/// <summary>
		/// Searched in registration order, and the same assembly can be added more than once.
		/// </summary>
		internal static ArrayList Assemblies = new ArrayList();

		public RegisteredLicenseProvider()
		{
		}

		public static void RegisterAssembly(Assembly assembly)
		{
			int notused = Assemblies.Add(assembly);
		}

		public static void SetLicense(Type type, LicenseStore store)
		{
			LicenseTable[type] = store;
		}

		public static LicenseStore GetCachedLicense(Type type)
		{
			return LicenseTable[type] as LicenseStore;
		}


		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			try
			{
				LicenseStore store = null;
				store = LicenseTable[type] as
				LicenseStore;

				if (context.UsageMode == LicenseUsageMode.Designtime)
				{
					if (store != null)
					{
						if (ByteHelper.IsNullOrEmpty(store.LicenseKey))
						{
							var res = store.IsValid2();
						}

						// Saved text takes precedence over the key.
						string str = store.HasText ?
						store.GetText() :
						store.LicenseKey;
						context.SetSavedLicenseKey(type, str);
						return new ProviderLicense(store);
					}

				}
				else
				{
					// At run time the context's saved key is tried before any resource.
					string strKey = context.GetSavedLicenseKey(type, null);

					if (!ByteHelper.IsNullOrEmpty(strKey))
					{
						store.LicenseKey = strKey;
					}
					else
					{
						foreach (Assembly assembly in Assemblies)
						{

							string[] nmarr = assembly.GetManifestResourceNames();

							for (int c= 0; c< nmarr.Length;c++)
							{
								string nm = nmarr[c];

								// Every resource whose lowercased name has this suffix is read, so
								// a later match overwrites a key found earlier.
								if (nm.ToLower().EndsWith("sh.vl.ln"))
								{
									var stream = assembly.GetManifestResourceStream(nm);
									if (stream != null)
									{
										// Deserialize object from resource
										var formatter = new BinaryFormatter();
										// Any type other than the three allowed raises
										// SerializationException, which the outer catch turns into
										// a null result.
										formatter.Binder = new LicenseResourceBinder();
										var testobj = formatter.Deserialize(stream) as object[];
										stream.Close();
										if (testobj != null)
										{
											// Element 1 holds a table from assembly-qualified type
											// name to key.
											var dt = (Hashtable)testobj[1];
											strKey = dt[type.AssemblyQualifiedName] as string;
											if (!ByteHelper.IsNullOrEmpty(strKey))
											{
												store.LicenseKey = strKey;
											}
										}
									}
								}
							}
						}

					}
					// Returned even if no key was found.
					return new ProviderLicense(store);
				}
			}
			catch
			{
			}
			// Reached at design time when no store is cached, or after any exception.
			return null;
		}

		private sealed class LicenseResourceBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				// Matches on the full type name only and ignores assemblyName.
				if (typeName == typeof(Hashtable).FullName || typeName == typeof(object[]).FullName || typeName == typeof(string).FullName)
				{
					return Type.GetType(typeName);
				}
				throw new SerializationException("Unexpected type in license resource: " + typeName);
			}
		}
	}

#endregion
}
