/*
 * Converts the options object's secrets and toolbar layouts between their in-memory form and the
 * string properties that are written to XML. Setters run on load: they decode or decrypt stored
 * strings into the data source list, the two-factor values and the refresh token list. Getters
 * rebuild the stored strings on save. While ApplicationPasswordEncrypt is on but
 * ApplicationPassword is still null, the encrypted properties keep the incoming raw strings in
 * their *Plain companions and return them unchanged, so a save made before the password is known
 * writes back what was read. Refresh tokens are kept as user||token entries, each either base64 or
 * encrypted with the master key, and the toolbar dictionaries round-trip as "Key = serialized
 * item" strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security;
using System.Text;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Cryptography;
using Daldevel.RemoteDesktopManager.Business.Options;
using System.Xml.Serialization;
using Services.Android;
using global::Services.Android.Options;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
	[XmlSerializerAssembly("Services.XmlSerializers")]
	[Serializable]
	public partial class Option : IOption, IAppConfigOptions
	{
		/// <summary>
		/// Copy of the sorted data source list taken at the end of loading; it is reset to null
		/// whenever the list is cleared or excluded.
		/// </summary>
		private BaseConnectionDataSource[] dataSourceArray;
		private int autoLockTimeOut;
		/// <summary>
		/// Set by ExcludeDataSources and never reset in this class; while it is true,
		/// ShouldSerializeEncryptedDataSources returns false and the data sources are left out of
		/// the XML.
		/// </summary>
		private bool excludeDataSources;
		private string rdmoUrl;

		[XmlIgnore()]
		public SortableBindingList<BaseConnectionDataSource> DataSourceList
		{
			get
			{
				return this.dataSourceList;
			}
		}

		[XmlIgnore()]
		public string DaldevelAccountApplicationPassword
		{
			// Reads the flags from the global OptionManager.Options, not from this instance. With
			// encryption on, the stored value is decrypted with the master key, and a failure is
			// logged and yields an empty string. Otherwise the stored value is plain base64 of the
			// UTF-8 text, e.g. "pass" is stored as "cGFzcw==".
			get
			{

				if (string.IsNullOrWhiteSpace(this.SafeDaldevelAccountApplicationPassword))
				{
					return string.Empty;
				}

				string decrypted = string.Empty;
				if (OptionManager.Options.ApplicationPasswordEncrypt && OptionManager.Options.EncryptionInfo != null)
				{
					try
					{
						decrypted = Daldevel.Cryptography.Managed.DecryptWithKeyAsUtf8String(this.SafeDaldevelAccountApplicationPassword, UnsafeAdvancedEncryptionManager.Masterkey);

					}
					catch (Exception ex)
					{
						LogManager.LogDebug(ex);
					}
				}
				else
				{
					decrypted = Encoding.UTF8.GetString(this.SafeDaldevelAccountApplicationPassword.DecodeBase64());
				}

				return decrypted;
			}
			// Null or empty clears the stored value. If encryption throws, the exception is logged
			// and the previous stored value stays, so the getter keeps returning the old password.
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					this.SafeDaldevelAccountApplicationPassword = string.Empty;
					return;
				}

				if (OptionManager.Options.ApplicationPasswordEncrypt && OptionManager.Options.EncryptionInfo != null)
				{
					try
					{
						this.SafeDaldevelAccountApplicationPassword = Daldevel.Cryptography.Managed.EncryptWithKeyAsBase64String(value, UnsafeAdvancedEncryptionManager.Masterkey);
					}
					catch (Exception ex)
					{
						LogManager.LogDebug(ex);
					}
				}
				else
				{
					this.SafeDaldevelAccountApplicationPassword = Encoding.UTF8.GetBytes(value).EncodeBase64();
				}
			}
		}

		/// <summary>
		/// Holds the raw stored strings while they cannot be decoded: set when the application
		/// password is still null, or when an entry fails both decode paths in the setter.
		/// </summary>
		[XmlIgnore()]
		public string[] EncryptedDataSourcesPlain { get; set; }

		public string[] EncryptedDataSources
		{
			get
			{
				// In this case the setter stored the raw strings without loading any data source,
				// so they are written back as read instead of an empty list.
				if (this.ApplicationPasswordEncrypt && this.ApplicationPassword == null)
				{
					return this.EncryptedDataSourcesPlain;
				}

				List<string> list = new List<string>();

				foreach (var dataSource in this.DataSourcesLegacy)
				{
					// The version stamp is refreshed only after the main form exists.
					if (UIManager.MainFormCreated)
					{
						dataSource.VersionStamp = LockManager.VersionStamp;
					}

					// Entry layout is a space, the type name, a pipe, then the serialized object,
					// e.g. " SomeSource|<xml…>". The setter splits at the first pipe and trims the
					// name, so the leading space does not affect type lookup. The Key() transform
					// and the optional application-password layer are then applied, and the setter
					// removes them in reverse order.
					string serializedDatasource = " " + dataSource.GetType().Name + "|" + SerializationManager.SaveObjectToString(dataSource);

					serializedDatasource = UnsafeEncryptionManager.Obfuscate(serializedDatasource, Key());

					if (this.ApplicationPasswordEncrypt && this.EncryptionInfo != null)
					{
						serializedDatasource = Convert.ToBase64String(UnsafeAdvancedEncryptionManager.ApplicationPasswordEncrypt(serializedDatasource));
					}

					list.Add(serializedDatasource);
				}

				return list.ToArray();
			}
			set
			{
				// Null or empty input leaves the current list as it is. Any other input first
				// clears the list, which also logs off browser data sources.
				if (value == null || value.Length == 0)
				{
					return;
				}

				this.DataSourceListClear();

				if (this.ApplicationPasswordEncrypt && this.ApplicationPassword == null)
				{
					this.EncryptedDataSourcesPlain = value;
					return;
				}

				foreach (string s in value)
				{
					string src = s;

					try
					{
						// Removes the outer layer first, undoing the getter's last step. Here the
						// layer is removed when either EncryptionInfo or ApplicationPassword is
						// present.
						if (this.ApplicationPasswordEncrypt)
						{
							if ((this.EncryptionInfo != null) || (this.ApplicationPassword != null))
							{
								src = Encoding.UTF8.GetString(UnsafeAdvancedEncryptionManager.ApplicationPasswordDecrypt(src));
							}
						}

						src = UnsafeEncryptionManager.Deobfuscate(src, Key());

						// With no pipe, IndexOf returns -1, Substring throws, and the entry goes
						// to the fallback in the catch block.
						int indexOfSeparator = src.IndexOf("|", StringComparison.Ordinal);
						string className = src.Substring(0, indexOfSeparator);
						string serializedDatasource = src.Substring(indexOfSeparator + 1);

						// An unknown type name skips the entry with a log line. A result that is
						// not a BaseConnectionDataSource is skipped without logging.
						Type type = DataSourceTypeManager.FindType(className.Trim());

						if (type == null)
						{
							LogManager.LogDebug("Unable to find the data source type");
							continue;
						}

						var dataSource = SerializationManager.LoadObjectFromString(serializedDatasource, type) as BaseConnectionDataSource;

						if (dataSource == null)
						{
							continue;
						}

						// Migrate runs on every loaded source before it joins the list; the
						// fallback path does the same.
						dataSource.Migrate();


						this.dataSourceList.Add(dataSource);
					}
					catch (Exception e)
					{
						try
						{
							// Fallback for entries stored as base64 of a plain XML document. The
							// first node, if it is an element, supplies the type name, e.g. a root
							// <RdpSource> looks up RdpSource. Decoded text that does not start
							// with "<?xml" is dropped without a log line.
							var tical = Convert.FromBase64String(s);
							var xml = Encoding.UTF8.GetString(tical);
							if (xml.StartsWith("<?xml", StringComparison.Ordinal))
							{
								var temp = System.Xml.Linq.XDocument.Parse(xml);
								var firstElement = temp.Nodes().FirstOrDefault();

								if (firstElement is System.Xml.Linq.XElement xele)
								{
									string className = xele.Name.ToString();

									Type type = DataSourceTypeManager.FindType(className);

									if (type == null)
									{
										LogManager.LogDebug("Unable to find the data source type");
										continue;
									}

									var dataSource = SerializationManager.LoadObjectFromString(xml, type) as BaseConnectionDataSource;

									if (dataSource == null)
									{
										continue;
									}

									dataSource.Migrate();


									this.dataSourceList.Add(dataSource);
								}
							}
						}
						catch
						{
							// When the fallback also throws, the original exception is logged and
							// the whole input array is kept as raw strings. Entries decoded
							// earlier in the loop stay in the list.
							LogManager.LogDebug(e);

							this.EncryptedDataSourcesPlain = value;
						}
					}
				}

				// Ordinal comparison sorts uppercase before lowercase, e.g. "Zeta" comes before
				// "alpha".
				dataSourceList.Sort((BaseConnectionDataSource aDataSourceA, BaseConnectionDataSource aDataSourceB) =>
				{
					return string.CompareOrdinal(aDataSourceA.Name, aDataSourceB.Name);
				});

				this.dataSourceArray = dataSourceList.ToArray();
			}
		}

		[DefaultValue(false)]
		public bool HideMenuDuplicateItems { get; set; }

		[DefaultValue(default(OfflineSecurity))]
		public OfflineSecurity OfflineSecurity { get; set; }

		[XmlIgnore()]
		public System.Security.SecureString OfflinePassword
		{
			get
			{
				if (string.IsNullOrEmpty(this.OfflineSafePassword))
				{
					return string.Empty.ToSecureString();
				}
				else
				{
					return UnsafeEncryptionManager.Deobfuscate(this.OfflineSafePassword, Key()).ToSecureString();
				}
			}
			set
			{
				// A null SecureString, or one with no characters, clears the stored value.
				if (string.IsNullOrEmpty(value?.FromSecureString()))
				{
					this.OfflineSafePassword = string.Empty;
				}
				else
				{
					this.OfflineSafePassword = UnsafeEncryptionManager.Obfuscate(value.FromSecureString(), Key());
				}
			}
		}

		[DefaultValue(false)]
		public bool UseZipCryptoCompression { get; set; }

		/// <summary>
		/// Raw stored string kept when decryption fails or the application password is still null.
		/// The getter returns it in those same cases.
		/// </summary>
		[XmlIgnore()]
		public string EncryptedTwoFactorDuoPlain { get; set; }

		[DefaultValue("")]
		public string EncryptedTwoFactorDuo
		{
			// The stored form is TwoFactorDuo encrypted with Key() as the password. When
			// ApplicationPasswordEncrypt is on and a master key exists, that result is encrypted
			// again using the UTF-8 text of the master key as the password. A
			// DaldevelCryptoException returns the raw Plain value instead.
			get
			{
				// Only for the first initialization to keep the data decryptable
				if (this.ApplicationPasswordEncrypt && this.ApplicationPassword == null)
				{
					return this.EncryptedTwoFactorDuoPlain;
				}

				string encryptedString;
				try
				{
					encryptedString = Daldevel.Cryptography.Managed.EncryptWithPasswordAsBase64String(TwoFactorDuo, Key(), 10000);

					if (this.ApplicationPasswordEncrypt && UnsafeAdvancedEncryptionManager.Masterkey != null)
					{
						encryptedString = Daldevel.Cryptography.Managed.EncryptWithPasswordAsBase64String(encryptedString, Encoding.UTF8.GetString(UnsafeAdvancedEncryptionManager.Masterkey), 10000);
					}

				}
				catch (DaldevelCryptoException e)
				{
					LogManager.LogDebug(e);
					return this.EncryptedTwoFactorDuoPlain;
				}

				return encryptedString;
			}
			set
			{
				// Null or empty input leaves TwoFactorDuo unchanged rather than clearing it.
				if (string.IsNullOrEmpty(value))
				{
					return;
				}

				// Only for the first initialization to keep the data decryptable
				if (this.ApplicationPasswordEncrypt && this.ApplicationPassword == null)
				{
					this.EncryptedTwoFactorDuoPlain = value;
					return;
				}

				string decryptedString = value;
				// Layers are removed in reverse order: the master-key layer first, then Key(). If
				// either step fails, TwoFactorDuo is not touched and the input is parked in the
				// Plain companion.
				try
				{
					if (this.ApplicationPasswordEncrypt && UnsafeAdvancedEncryptionManager.Masterkey != null)
					{
						decryptedString = Daldevel.Cryptography.Managed.DecryptWithPasswordAsUtf8String(value, Encoding.UTF8.GetString(UnsafeAdvancedEncryptionManager.Masterkey), 10000);
					}

					decryptedString = Daldevel.Cryptography.Managed.DecryptWithPasswordAsUtf8String(decryptedString, Key(), 10000);
				}
				catch (DaldevelCryptoException e)
				{
					LogManager.LogDebug(e);

					this.EncryptedTwoFactorDuoPlain = value;
					return;
				}

				TwoFactorDuo = decryptedString;
			}
		}

		[XmlIgnore()]
		public string EncryptedTwoFactorYubiKeyPlain { get; set; }

		/// <summary>
		/// Uses the same two-layer scheme and fallbacks as EncryptedTwoFactorDuo, applied to
		/// TwoFactorYubiKey.
		/// </summary>
		[DefaultValue("")]
		public string EncryptedTwoFactorYubiKey
		{
			get
			{
				// Only for the first initialization to keep the data decryptable
				if (this.ApplicationPasswordEncrypt && this.ApplicationPassword == null)
				{
					return this.EncryptedTwoFactorYubiKeyPlain;
				}

				string encryptedString;
				try
				{
					encryptedString = Daldevel.Cryptography.Managed.EncryptWithPasswordAsBase64String(TwoFactorYubiKey, Key(), 10000);

					if (this.ApplicationPasswordEncrypt && UnsafeAdvancedEncryptionManager.Masterkey != null)
					{
						encryptedString = Daldevel.Cryptography.Managed.EncryptWithPasswordAsBase64String(encryptedString, Encoding.UTF8.GetString(UnsafeAdvancedEncryptionManager.Masterkey), 10000);
					}

				}
				catch (DaldevelCryptoException e)
				{
					LogManager.LogDebug(e);
					return this.EncryptedTwoFactorYubiKeyPlain;
				}

				return encryptedString;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					return;
				}

				// Only for the first initialization to keep the data decryptable
				if (this.ApplicationPasswordEncrypt && this.ApplicationPassword == null)
				{
					this.EncryptedTwoFactorYubiKeyPlain = value;
					return;
				}

				string decryptedString = value;
				try
				{
					if (this.ApplicationPasswordEncrypt && UnsafeAdvancedEncryptionManager.Masterkey != null)
					{
						decryptedString = Daldevel.Cryptography.Managed.DecryptWithPasswordAsUtf8String(value, Encoding.UTF8.GetString(UnsafeAdvancedEncryptionManager.Masterkey), 10000);
					}

					decryptedString = Daldevel.Cryptography.Managed.DecryptWithPasswordAsUtf8String(decryptedString, Key(), 10000);
				}
				catch (DaldevelCryptoException e)
				{
					LogManager.LogDebug(e);

					this.EncryptedTwoFactorYubiKeyPlain = value;
					return;
				}

				TwoFactorYubiKey = decryptedString;
			}
		}

		[XmlIgnore()]
		public string EncryptedTwoFactorGoogleAuthenticatorPlain { get; set; }

		/// <summary>
		/// Uses the same two-layer scheme and fallbacks as EncryptedTwoFactorDuo, applied to
		/// TwoFactorGoogleAuthenticator.
		/// </summary>
		[DefaultValue("")]
		public string EncryptedTwoFactorGoogleAuthenticator
		{
			get
			{
				// Only for the first initialization to keep the data decryptable
				if (this.ApplicationPasswordEncrypt && this.ApplicationPassword == null)
				{
					return this.EncryptedTwoFactorGoogleAuthenticatorPlain;
				}

				string encryptedString;
				try
				{
					encryptedString = Daldevel.Cryptography.Managed.EncryptWithPasswordAsBase64String(TwoFactorGoogleAuthenticator, Key(), 10000);

					if (this.ApplicationPasswordEncrypt && UnsafeAdvancedEncryptionManager.Masterkey != null)
					{
						encryptedString = Daldevel.Cryptography.Managed.EncryptWithPasswordAsBase64String(encryptedString, Encoding.UTF8.GetString(UnsafeAdvancedEncryptionManager.Masterkey), 10000);
					}
				}
				catch (DaldevelCryptoException e)
				{
					LogManager.LogDebug(e);
					return this.EncryptedTwoFactorGoogleAuthenticatorPlain;
				}

				return encryptedString;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					return;
				}

				// Only for the first initialization to keep the data decryptable
				if (this.ApplicationPasswordEncrypt && this.ApplicationPassword == null)
				{
					this.EncryptedTwoFactorGoogleAuthenticatorPlain = value;
					return;
				}

				string decryptedString = value;

				try
				{
					if (this.ApplicationPasswordEncrypt && UnsafeAdvancedEncryptionManager.Masterkey != null)
					{
						decryptedString = Daldevel.Cryptography.Managed.DecryptWithPasswordAsUtf8String(value, Encoding.UTF8.GetString(UnsafeAdvancedEncryptionManager.Masterkey), 10000);
					}
					decryptedString = Daldevel.Cryptography.Managed.DecryptWithPasswordAsUtf8String(decryptedString, Key(), 10000);
				}
				catch (DaldevelCryptoException e)
				{
					LogManager.LogDebug(e);

					this.EncryptedTwoFactorGoogleAuthenticatorPlain = value;
					return;
				}

				TwoFactorGoogleAuthenticator = decryptedString;

			}
		}

		/// <summary>
		/// Exposes the stored entries as they are, still encoded or encrypted. The setter replaces
		/// the whole list, and null leaves it empty.
		/// </summary>
		public string[] LucidRefreshTokenArray
		{
			get
			{
				return this.lucidRefreshTokens.ToArray();
			}
			set
			{
				this.lucidRefreshTokens.Clear();

				if (value == null)
				{
					return;
				}


				foreach (string s in value)
				{
					this.lucidRefreshTokens.Add(s);
				}
			}
		}

		/// <summary>
		/// Replaces the token of the first entry whose user part matches, or appends a new entry
		/// when none matches. An entry that fails to decrypt is skipped, so a user whose old entry
		/// is unreadable gets a second entry. If re-encryption of a matched entry throws, added is
		/// still set, so the old entry stays and nothing is appended.
		/// </summary>
		public void AddLucidRefreshToken(string user, string refreshtoken)
		{
			if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(refreshtoken))
			{
				return;
			}

			var added = false;
			for (int i = 0; i < this.lucidRefreshTokens.Count; i++)
			{
				try
				{
					string strRefreshToken;
					if (this.ApplicationPasswordEncrypt && this.EncryptionInfo != null)
					{
						try
						{
							strRefreshToken = Cryptography.Managed.DecryptWithKeyAsUtf8String(this.lucidRefreshTokens[i], UnsafeAdvancedEncryptionManager.Masterkey);
						}
						catch (Exception e)
						{
							LogManager.LogDebug(e);
							continue;
						}
					}
					else
					{
						strRefreshToken = Encoding.UTF8.GetString(this.lucidRefreshTokens[i].DecodeBase64());
					}

					// Compares only the text before the first ||, ignoring case; e.g. the entry
					// "Bob||abc" matches user "bob".
					if (strRefreshToken.Split(new string[] { "||" }, StringSplitOptions.None)[0].ToLowerInvariant() != user.ToLowerInvariant())
					{
						continue;
					}

					if (this.ApplicationPasswordEncrypt && this.EncryptionInfo != null)
					{
						try
						{
							this.lucidRefreshTokens[i] = Cryptography.Managed.EncryptWithKeyAsBase64String(user + "||" + refreshtoken, UnsafeAdvancedEncryptionManager.Masterkey);
						}
						catch (Exception e)
						{
							LogManager.LogDebug(e);
						}
					}
					else
					{
						this.lucidRefreshTokens[i] = Encoding.UTF8.GetBytes(user + "||" + refreshtoken).EncodeBase64();
					}

					added = true;
					break;

				}
				catch (Exception e)
				{
					LogManager.LogDebug(e);
				}
			}

			if (!added)
			{
				if (this.ApplicationPasswordEncrypt && this.EncryptionInfo != null)
				{
					try
					{
						this.lucidRefreshTokens.Add(Cryptography.Managed.EncryptWithKeyAsBase64String(user + "||" + refreshtoken, UnsafeAdvancedEncryptionManager.Masterkey));
					}
					catch (Exception e)
					{
						LogManager.LogDebug(e);
					}
				}
				else
				{
					this.lucidRefreshTokens.Add(Encoding.UTF8.GetBytes(user + "||" + refreshtoken).EncodeBase64());
				}	
			}
		}

		/// <summary>
		/// Scans from the end, so the most recently appended entry for a user wins. Decrypt
		/// failures skip the entry. Other failures, such as bad base64 or an entry without ||
		/// (data[1] out of range), remove that entry. Counting down keeps RemoveAt from shifting
		/// entries not yet visited. Returns an empty string when no entry matches.
		/// </summary>
		public string GetLucidRefreshToken(string user)
		{
			if (string.IsNullOrEmpty(user))
			{
				return string.Empty;
			}

			for (int i = this.lucidRefreshTokens.Count - 1; i >= 0; i--)
			{
				try
				{
					string[] data;

					if (this.ApplicationPasswordEncrypt && this.EncryptionInfo != null)
					{
						try
						{
							data = Cryptography.Managed.DecryptWithKeyAsUtf8String(this.lucidRefreshTokens[i], UnsafeAdvancedEncryptionManager.Masterkey).Split(new string[] { "||" }, StringSplitOptions.None);

						}
						catch (Exception e)
						{
							LogManager.LogDebug(e);
							continue;
						}
					}
					else
					{
						data = Encoding.UTF8.GetString(this.lucidRefreshTokens[i].DecodeBase64()).Split(new string[] { "||" }, StringSplitOptions.None);
					}

					if (data[0].ToLowerInvariant() != user.ToLowerInvariant())
					{
						continue;
					}



					return data[1];
				}
				catch (Exception e)
				{
					LogManager.LogDebug(e);
					this.lucidRefreshTokens.RemoveAt(i);
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Collects the token part of every readable entry, in reverse storage order. Decrypt
		/// failures skip the entry. A missing master key or a null entry leaves the token empty, so
		/// it is not added. Any other failure deletes the entry, and counting down keeps the
		/// indices valid.
		/// </summary>
		public List<string> GetAllLucidRefreshTokens()
		{
			List<string> refreshTokens = new List<string>();

			for (int i = this.lucidRefreshTokens.Count - 1; i >= 0; i--)
			{
				try
				{
					string refreshToken;

					refreshToken = string.Empty;

					if (this.ApplicationPasswordEncrypt && this.EncryptionInfo != null)
					{
						try
						{
							if (UnsafeAdvancedEncryptionManager.Masterkey != null && this.lucidRefreshTokens[i] != null)
							{
								refreshToken = Cryptography.Managed.DecryptWithKeyAsUtf8String(this.lucidRefreshTokens[i], UnsafeAdvancedEncryptionManager.Masterkey).Split(new string[] { "||" }, StringSplitOptions.None)[1];
							}
						}
						catch (Exception e)
						{
							LogManager.LogDebug(e);
							continue;
						}
					}
					else
					{
						refreshToken = Encoding.UTF8.GetString(this.lucidRefreshTokens[i].DecodeBase64()).Split(new string[] { "||" }, StringSplitOptions.None)[1];
					}
				
					if (!string.IsNullOrEmpty(refreshToken))
                    { 
						refreshTokens.Add(refreshToken);

					}
				}
				catch (Exception e)
				{
					LogManager.LogDebug(e);
					this.lucidRefreshTokens.RemoveAt(i);
				}
			}

			return refreshTokens;
		}

		/// <summary>
		/// Logs off browser data sources before clearing and ignores any exception, so one failing
		/// logoff does not stop the clear. It then empties the list and the array copy and clears
		/// PrivateConnectionManager's data sources.
		/// </summary>
		public void DataSourceListClear()
		{
			foreach (var d in this.dataSourceList.Where(d => d.DataSourceType == DataSourceType.BrowserData))
			{
				try
				{
					d.Logoff(true, false);
				}
				catch { }
			}

			this.dataSourceList.Clear();
			this.dataSourceArray = null;
			PrivateConnectionManager.ClearDataSources();
		}

		public bool ShouldSerializeEncryptedDataSources()
		{
			// Calls the EncryptedDataSources getter, which serializes every data source, only to
			// decide whether the element is written.
			return !this.excludeDataSources && !EncryptedDataSources.IsNullOrEmpty();
		}

		public void ExcludeDataSources()
		{
			// Empties the list without logging off browser sources or touching
			// PrivateConnectionManager. It also drops the raw strings, and the flag keeps the data
			// sources out of the XML.
			this.dataSourceList.Clear();
			this.dataSourceArray = null;
			EncryptedDataSourcesPlain = null;
			this.excludeDataSources = true;
		}

		public bool ShouldSerializeLucidRefreshTokenArray()
		{
			// Tokens are written only while KeepDaldevelAccountLoggedIn is set; otherwise they are
			// left out of the saved XML.
			return !this.LucidRefreshTokenArray.IsNullOrEmpty() && KeepDaldevelAccountLoggedIn;
		}

		/// <summary>
		/// Returns the live dictionary, not a copy, so callers edit it in place. In this class,
		/// only the VNC and ARD layouts have array properties for serialization.
		/// </summary>
		[XmlIgnore()]
		public Dictionary<ToolbarButtonType, ToolbarItem> SSHToolbarConfiguration
		{
			get
			{
				return sshToolbarConfiguration;
			}
		}

		[XmlIgnore()]
		public Dictionary<ToolbarButtonType, ToolbarItem> TelnetToolbarConfiguration
		{
			get
			{
				return telnetToolbarConfiguration;
			}
		}

		[XmlIgnore()]
		public Dictionary<ToolbarButtonType, ToolbarItem> PowershellToolbarConfiguration
		{
			get
			{
				return powershellToolbarConfiguration;
			}
		}

		[XmlIgnore()]
		public Dictionary<ToolbarButtonType, ToolbarItem> VNCToolbarConfiguration
		{
			get
			{
				return vncToolbarConfiguration;
			}
		}

		[XmlIgnore()]
		public Dictionary<ToolbarButtonType, ToolbarItem> RDPToolbarConfiguration
		{
			get
			{
				return rdpToolbarConfiguration;
			}
		}

		[XmlIgnore()]
		public Dictionary<ToolbarButtonType, ToolbarItem> ARDToolbarConfiguration
		{
			get
			{
				return ardToolbarConfiguration;
			}
		}

		public string[] VNCToolbarConfigurationArray
		{
			get
			{
				// Each pair becomes "Key = serialized item", e.g. a key named X is written as "X =
				// <xml…>".
				return vncToolbarConfiguration.Select(s => s.Key.ToString() + " = " + SerializationUtils.SaveObjectToString(s.Value)).ToArray();
			}
			set
			{
				// Splits only at the first " = ", so the serialized item may itself contain " = ".
				// Strings without the separator are skipped. Enum.Parse throws for a name that is
				// not a ToolbarButtonType member, after the dictionary has already been cleared.
				vncToolbarConfiguration.Clear();
				foreach (var s in value)
				{
					var temp = s.Split(" = ", 2);
					if (temp.Length == 2)
					{
						vncToolbarConfiguration[(ToolbarButtonType)Enum.Parse(typeof(ToolbarButtonType), temp[0])] = SerializationUtils.LoadObjectFromString<ToolbarItem>(temp[1], false);
					}
				}
			}
		}

		public string[] ARDToolbarConfigurationArray
		{
			get
			{
				// Uses the same format and parsing rules as VNCToolbarConfigurationArray, applied
				// to the ARD dictionary.
				return ardToolbarConfiguration.Select(s => s.Key.ToString() + " = " + SerializationUtils.SaveObjectToString(s.Value)).ToArray();
			}
			set
			{
				ardToolbarConfiguration.Clear();
				foreach (var s in value)
				{
					var temp = s.Split(" = ", 2);
					if (temp.Length == 2)
					{
						ardToolbarConfiguration[(ToolbarButtonType)Enum.Parse(typeof(ToolbarButtonType), temp[0])] = SerializationUtils.LoadObjectFromString<ToolbarItem>(temp[1], false);
					}
				}
			}
		}
	}
}
