/*
 * Holds the registration record (HUserVerify) and the encrypted PlayerPrefs entries for the verify
 * code and regist version. Register in HUserData stores a verify code. Verify then sends it to
 * user_verify.php with a check code and timestamp, and on success stores the returned user id,
 * display code and regist version. Every failure path clears the stored verify code to empty,
 * which makes Register register again on its next call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Teltetor.WWW;
using MiniJSON;
using Teltetor.Services.Network.Json;
using AssemblyCSharp;
using LitJson;

namespace DravaLin
{
	public class HUserVerify
	{
		public int userId;
		public string userCode;
		public string verifyCode;
		public string registVer;
		public string dispCode;
		public string deviceUniqueIdentifier;
	}
	
	public class HUserVerifyData : Singleton<HUserVerify>
	{
		/// <summary>
		/// Verification record; replaced by Register's callback and by a successful Verify
		/// response.
		/// </summary>
		public static HUserVerify detail;

		/// <summary>
		/// VERIFY INSTANCE
		/// </summary>
		public static void Initialize()
		{
			try
			{
				detail = new HUserVerify();
			}
			catch(Exception e)
			{
				Debug.LogError(e);
			}
		}

		/// <summary>
		/// Gets the verify.
		/// </summary>
		/// <returns>The verify.</returns>
		public static string GetVerify()
		{
			if( PlayerPrefs.HasKey( HConst.GetPlayerPrefsKeysVerify() ) )
			{
				var value = PlayerPrefs.GetString( HConst.GetPlayerPrefsKeysVerify() );
				// Trims whitespace before decrypting. The result can keep trailing NUL padding,
				// which Register strips before comparing.
				return HUtil.Decrypt (value.Trim(), HUtil.sKy, HUtil.sIV);
			}

			return null;
		}

		/// <summary>
		/// set verifyCode
		/// </summary>
		/// <param name="verifyCode">Verify code.</param>
		public static void SetVerify(string verifyCode)
		{
			PlayerPrefs.SetString (HConst.GetPlayerPrefsKeysVerify(), HUtil.Encrypt (verifyCode, HUtil.sKy, HUtil.sIV));
		}

		/// <summary>
		/// Gets the regist ver.
		/// </summary>
		/// <returns>The regist ver.</returns>
		public static string GetRegistVer()
		{
			if( PlayerPrefs.HasKey( HConst.GetPlayerPrefsKeysRegistVer() ) )
			{
				return HUtil.Decrypt (PlayerPrefs.GetString( HConst.GetPlayerPrefsKeysRegistVer() ), HUtil.sKy, HUtil.sIV);
			}

			return null;
		}

		/// <summary>
		/// Sets the regist ver.
		/// </summary>
		/// <param name="registVer">Regist ver.</param>
		public static void SetRegistVer(string registVer)
		{
			PlayerPrefs.SetString (HConst.GetPlayerPrefsKeysRegistVer(), HUtil.Encrypt (registVer, HUtil.sKy, HUtil.sIV));
		}

		public delegate void OnComplete();
		
		/// <summary>
		/// Verify the stored verify code.
		/// </summary>
		/// <param name="completed">Completed.</param>
		public static void Verify(OnComplete completed)
		{
			// Runs only when no user id is stored, it is empty, or it begins with "0"; otherwise
			// it completes at once.
			if (HUserData.GetId() == null || HUserData.GetId() == string.Empty || HUserData.GetId().Substring(0, 1 ) == "0")
			{
				Http http = new Http();
				WWWForm wwwForm = new WWWForm();
	
				var inputParams = new Dictionary<string, object>();
				inputParams.Add("verifyCode", GetVerify());
				// detail must already exist, as Register's callback ensures through Initialize, or
				// reading it throws.
				inputParams.Add("device_unique_identifier", detail.deviceUniqueIdentifier);
				// tryStr is the local time as text. checkCode hashes the verify code followed by
				// tryStr, and tryDt sends the same text.
				string tryStr = System.DateTime.Now.ToString();
				inputParams.Add("checkCode", HUtil.CreateCheckCode(tryStr, GetVerify() ));
				inputParams.Add("tryDt", tryStr);
				inputParams.Add("Version", TalvotorSettings.Version);
				wwwForm.AddField("inputparam", Json.Serialize(inputParams));
	
				string url = HRequestParam.GetUrl() + "user_verify.php";
				
				http.POST(url, wwwForm, delegate(HttpResponse response)
				{
					try
					{
						Debug.Log(response.Text);
						HJsonWrapperVerify _param = JsonMapper.ToObject<HJsonWrapperVerify>( response.Text );
						if( _param == null ) {
							HUserVerifyData.SetVerify( string.Empty );
						}
		
						if( _param != null && _param.verify != null ) {
							detail = _param.verify;
							// Persists the returned id, display code and regist version, each
							// encrypted. A stored id that does not begin with "0" makes later
							// Verify calls skip the request.
							HUserData.SetId( detail.userId.ToString() );
							HUserData.SetDispCode( detail.dispCode.ToString() );
							HUserVerifyData.SetRegistVer( detail.registVer );
		
						} else {
							HUserVerifyData.SetVerify( string.Empty );
						}
					}
					catch(Exception e)
					{
						HUserVerifyData.SetVerify( string.Empty );
						Debug.LogError(e);
					}
					// completed runs once on every path, including parse exceptions and HTTP
					// errors.
					completed();
				}, delegate(HttpResponse errorResponse) {
					HUserVerifyData.SetVerify( string.Empty );
					completed();
				}
				);

			}
			else
			{
				completed();
			}
		}
	}
}
