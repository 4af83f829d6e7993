/*
 * Lazily builds helper objects bound to this store and exchanges license data with a remote
 * service over HTTP. TryActivate, TryValidate, TryDeactivate and Refresh each send the same three
 * fields (escaped ProductId, Base64 machine bytes, expiryStamp) to a different action through
 * CallService. CallService posts them as a form body and returns the XML reply's root text. An
 * activation reply becomes a new LicenseStore copied into this one, while validation and
 * deactivation replies are parsed as booleans that change Mode. GetText builds an encoded text
 * form of the store, changing Flags only while it works.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
namespace Licensing
{
	internal sealed partial class LicenseStore
	{
		/// <summary>
		/// Created by CreateStore on first read and then reused from cachedSettings.
		/// </summary>
		internal UsageTracker Backend
		{
			get
			{
				if (cachedSettings == null)
				{
					cachedSettings = CreateStore();
				}
				return cachedSettings;
			}
		}
		internal UsageTracker CreateStore()
		{
			return new UsageTracker(this);
		}
		/// <summary>
		/// Same lazy pattern as Backend, kept in resolver.
		/// </summary>
		internal ShapeDataCache Store
		{
			get
			{
				if (resolver == null)
				{
					resolver = CreateSession();
				}
				return resolver;
			}
		}
		internal ShapeDataCache CreateSession()
		{
			return new ShapeDataCache(this);
		}
		private void TryActivate()
		{
			// The Processing bit stays set if the call fails, and the exception is then filed
			// under that bit in ErrorLog.
			Mode |= StoreMode.Processing;
			try
			{
				string[] names = new string[]
				{
					StringTable.GetString2(23811),
					StringTable.GetString2(23834),
					StringTable.GetString2(23869)
				};
				string[] values = new string[]
				{
					EscapeValue(ProductId),
					Convert.ToBase64String(GetMachineBytes()),
					expiryStamp
				};
				string response = CallService(StringTable.GetString2(23902), names, values);
				if (!ByteHelper.IsNullOrEmpty(response))
				{
					response = DecodeValue(response);
					if (!ByteHelper.IsNullOrEmpty(response))
					{
						// The decoded reply is loaded as a full store with this store's Identifier
						// and is copied in only if IsValid2 accepts it.
						LicenseStore activated = new LicenseStore(response, Identifier);
						if (activated != null && activated.IsValid2())
						{
							// isDirty stays true during CopyFrom, so a Refresh reached meanwhile
							// returns at once.
							isDirty = true;
							CopyFrom(activated);
							isDirty = false;
							// Plain assignment, so every other Mode bit, Processing included, is
							// cleared before Save.
							Mode = StoreMode.Completed;
							Save();
							bool removed = DeleteRegistryKeys();
						}
					}
				}
			}
			catch (Exception ex)
			{
				ErrorLog[StoreMode.Processing] = ex;
			}
		}
		private void TryValidate()
		{
			Mode |= StoreMode.Processing;
			try
			{
				string[] names = new string[]
				{
					StringTable.GetString2(23811),
					StringTable.GetString2(23834),
					StringTable.GetString2(23869)
				};
				string[] values = new string[]
				{
					EscapeValue(ProductId),
					Convert.ToBase64String(GetMachineBytes()),
					expiryStamp
				};
				string response;
				response = CallService(StringTable.GetString2(23919), names, values);
				if (!ByteHelper.IsNullOrEmpty(response))
				{
					response = DecodeValue(response);
					if (!ByteHelper.IsNullOrEmpty(response))
					{
						// bool.Parse accepts only "True" or "False" (case-insensitive, surrounding
						// whitespace allowed). Any other text throws, and the catch below logs it.
						bool confirmed = bool.Parse(response);
						if (confirmed)
						{
							// Assignment rather than OR, so a confirmed check leaves Mode holding
							// Completed alone.
							Mode = StoreMode.Completed;
						}
					}
				}
			}
			catch (Exception ex)
			{
				ErrorLog[StoreMode.Processing] = ex;
			}
		}
		private void TryDeactivate()
		{
			Mode |= StoreMode.Pending;
			try
			{
				string[] names = new string[]
				{
					StringTable.GetString2(23811),
					StringTable.GetString2(23834),
					StringTable.GetString2(23869)
				};
				string[] values = new string[]
				{
					EscapeValue(ProductId),
					Convert.ToBase64String(GetMachineBytes()),
					expiryStamp
				};
				string response;
				response = CallService(StringTable.GetString2(23982), names, values);
				if (!ByteHelper.IsNullOrEmpty(response))
				{
					response = DecodeValue(response);
					if (!ByteHelper.IsNullOrEmpty(response))
					{
						bool confirmed = bool.Parse(response);
						if (confirmed)
						{
							// Only this one bit is cleared on confirmation, and all other Mode
							// bits keep their values.
							Mode &= ~(StoreMode)0x8000;
						}
					}
				}
			}
			catch (Exception ex)
			{
				ErrorLog[StoreMode.Pending] = ex;
			}
		}
		/// <summary>
		/// Does nothing while isDirty is set or when the Checked2 flag is clear. The reply is
		/// discarded and any exception is swallowed.
		/// </summary>
		internal void Refresh()
		{
			if (isDirty)
			{
				return;
			}
			try
			{
				if ((Flags & StoreFlags.Checked2) == 0)
				{
					return;
				}
				string[] names = new string[]
				{
					StringTable.GetString2(23811),
					StringTable.GetString2(23834),
					StringTable.GetString2(23869)
				};
				string[] values = new string[]
				{
					EscapeValue(ProductId),
					Convert.ToBase64String(GetMachineBytes()),
					expiryStamp
				};
				string response = CallService(StringTable.GetString2(24013), names, values);
			}
			catch
			{
			}
		}
		public CheckResult Validate(string key)
		{
			return Validate(key, string.Empty);
		}
		/// <summary>
		/// Returns InvalidInput when CheckKey rejects the key. A non-empty decoded reply becomes
		/// LicenseKey and gives Success, while an empty reply or any exception gives Failure.
		/// </summary>
		public CheckResult Validate(string key, string owner)
		{
			try
			{
				if (!CheckKey(key))
				{
					return CheckResult.InvalidInput;
				}
				string[] names = new string[]
				{
					StringTable.GetString2(24034),
					StringTable.GetString2(23834),
					StringTable.GetString2(24047),
					StringTable.GetString2(23869)
				};
				string[] values = new string[]
				{
					EscapeValue(key),
					Convert.ToBase64String(GetMachineBytes()),
					EscapeValue(owner),
					expiryStamp
				};
				string response = CallService(StringTable.GetString2(24064), names, values);
				response = DecodeValue(response);
				if (response != null && response.Length > 0)
				{
					LicenseKey = response;
					return CheckResult.Success;
				}
			}
			catch
			{
			}
			return CheckResult.Failure;
		}
		/// <summary>
		/// Called by CallService on every request before its method and content type are set.
		/// </summary>
		public void ConfigureRequest(HttpWebRequest request)
		{
		}
		[MethodImpl(MethodImplOptions.PreserveSig)]
		public string CallService(string action, string[] names, string[] values)
		{
			if (BaseUrl == null || BaseUrl.Length == 0)
			{
				throw new InvalidOperationException(StringTable.GetString2(24093));
			}
			string url = ByteHelper.CombineUrl(BaseUrl, action);
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			ConfigureRequest(request);
			request.Method = StringTable.GetString2(24229);
			request.ContentType = StringTable.GetString2(24238);
			string query = ByteHelper.BuildQuery(names, values);
			byte[] BytesOfRequest = Encoding.ASCII.GetBytes(query);
			// ContentLength is set even for an empty body (0), but the stream is opened only when
			// there are bytes to send.
			request.ContentLength = BytesOfRequest.Length;
			if (BytesOfRequest.Length > 0)
			{
				Stream requestStream = request.GetRequestStream();
				requestStream.Write(BytesOfRequest, 0, 
				BytesOfRequest.Length);
				requestStream.Close();
			}
			WebResponse response = request.GetResponse();
			StreamReader reader = new StreamReader(response.GetResponseStream());
			string result = reader.ReadToEnd();
			// An empty reply is returned as "". Otherwise the reply must be XML and the root's
			// InnerText joins all its text nodes, so "<string>abc</string>" yields "abc".
			if (result.Length > 0)
			{
				try
				{
					XmlDocument document = new XmlDocument();
					// With a null resolver, external DTDs and entities are not fetched while
					// parsing.
					document.XmlResolver = null;
					document.LoadXml(result);
					string innerText = document.DocumentElement.InnerText;
					result = innerText;
				}
				catch
				{
					// Any parse failure is replaced by a generic Exception with a fixed message.
					throw new Exception(StringTable.GetString2(24305));
				}
			}
			return result;
		}
		public bool IsValid
		{
			get
			{
				// IsValid2 runs first, but the result comes only from the Valid flag.
				bool valid = IsValid2();
				return !((Flags & StoreFlags.Valid) == 0);
			}
			set
			{
				if (!CanWrite)
				{
					throw new InvalidOperationException(StringTable.GetString2(23185));
				}
				if (value)
				{
					Flags |= StoreFlags.Valid;
					return;
				}
				// Clearing uses this fixed mask, while setting uses StoreFlags.Valid.
				Flags &= ~(StoreFlags)8;
			}
		}
		public string Text
		{
			get
			{
				bool valid = IsValid2();
				return CachedText2;
			}
			set
			{
				if (!CanWrite)
				{
					throw new InvalidOperationException(StringTable.GetString2(23185));
				}
				// Keeps HasText in step with whether the assigned text is non-empty.
				CachedText2 = value;
				if (CachedText2 != null && CachedText2.Length > 0)
				{
					Flags |= StoreFlags.HasText;
					return;
				}
				Flags &= ~(StoreFlags)0x8000000;
			}
		}
		/// <summary>
		/// Returns the cached text when HasText is set. Otherwise, with an EncryptionKey, it
		/// serializes using adjusted flags and encodes the result. With no key, or on any
		/// exception, it returns an empty string.
		/// </summary>
		public string GetText()
		{
			bool valid = IsValid2();
			try
			{
				if ((Flags & StoreFlags.HasText) != 0)
				{
					return CachedText2;
				}
				StoreFlags savedFlags = Flags;
				try
				{
					if (EncryptionKey != null)
					{
						Flags &= ~(StoreFlags)10;
						Flags |= StoreFlags.Encrypted;
						byte[] data = Serialize();
						byte[] flagBytes = BitConverter.GetBytes((int)Flags);
						// The int value of the adjusted flags overwrites the first four bytes of
						// the serialized data. Data shorter than four bytes makes CopyTo throw,
						// which ends in an empty result.
						flagBytes.CopyTo(data, 0);
						string text;
						// The encoder used depends on whether ReadKeyBits(Salt) reports 64.
						if (SecurityHelper.ReadKeyBits(Salt) != 64)
						{
							text = SecurityHelper.ConcatToBase64(data, EncryptionKey);
						}
						else
						{
							text = SecurityHelper.ConcatToEncodedString(data, EncryptionKey);
						}
						return text;
					}
				}
				finally
				{
					// Restores the original flags even on return or exception, so the adjustments
					// only affect the serialized copy.
					Flags = savedFlags;
				}
			}
			catch
			{
			}
			return string.Empty;
		}
	}
}
