/*
 * Checks and stores the license through the Generate class. Verify loads the stored text and
 * checks it. SaveLicense hands new text to Generate, and only if that text verifies does it write
 * the text into License.json as LicenseKey. Status changes from Generate are passed on through
 * this class's own OnLicenseStatusChanged event.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime;
using System.Windows.Forms;
using static RentaZa.Comman.Theams;

namespace RentaZa.Comman
{
	public static class LicenseManager
	{
		public static event LicenseStatusChanged OnLicenseStatusChanged;

		public static string licenseText;

		public static bool Verify(string mkey)
		 {
		 string  licenseText = Generate.LoadLicense();
			// An empty loaded text returns false without calling VerifyLicense.
			if (licenseText != "")
			{
				Generate.OnLicenseStatusChanged += Generate_OnLicenseStatusChanged;
				if (Generate.VerifyLicense(licenseText))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else return false;
		}
		internal static bool SaveLicense(string text)
		{
			{
				try
				{

					// The text is passed to Generate.SaveLicense before it is verified, so invalid
					// text also reaches it.
					Generate.SaveLicense(text);
					if(Generate.VerifyLicense(text))
					{
						string path = Theams.GetDllPath();
						string json_file_path = Path.Combine(path, "License.json");
						// License.json must already exist in the DLL folder. If it is missing, the
						// read throws, and the catch below returns false.
						string json_text = File.ReadAllText(json_file_path);
						// Parsing as dynamic lets the LicenseKey property be set while the file's
						// other properties are kept when it is written back.
						dynamic json = JsonConvert.DeserializeObject(json_text);
						json.LicenseKey = text;
						json_text = JsonConvert.SerializeObject(json, Newtonsoft.Json.Formatting.Indented);
						File.WriteAllText(json_file_path, json_text);
						Generate.OnLicenseStatusChanged += Generate_OnLicenseStatusChanged;
						return true;
					}
					else
					{
						return false;
					}
				}
				catch (Exception ex)
				{
					ExceptionHandler.handleException(ex);
					return false;
				}

			}


		}
		/// <summary>
		/// Passes Generate's status change on to the subscribers of OnLicenseStatusChanged.
		/// </summary>
		static void Generate_OnLicenseStatusChanged(bool isValid)
		{
			OnLicenseStatusChanged?.Invoke(false);
		}
	}
}
