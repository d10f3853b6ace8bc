/*
 * Requests a verification code for a fixed phone number when S is pressed, then posts a
 * registration with the returned code. requestVerifyCode builds a signed JSON body and postRequest
 * sends it; a response whose code is "200" passes its verifyCode to checkVerifyCode, whose
 * checkCode coroutine posts the registration and logs the reply.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;

public class VerifyCode : MonoBehaviour {

	public class VerifyCodeData{
		public string userPhone;
		public string timeStamp;
		public string signature;
		public int type;
	}
	public class RegData{
		public string userPhone;
		public string passwd;
		public string verifyCode;
	}
	
	private string phone = "13800000000";

	void Start(){

	}

	void Update(){
	
		if(Input.GetKeyDown(KeyCode.S)){
			requestVerifyCode();
		}
	}

	public void requestVerifyCode(){
		// The timestamp is whole seconds since the Unix epoch, rounded by Convert.ToInt64, so 1.6
		// seconds would become "2".
		TimeSpan ts= DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
		string timeStamp= Convert.ToInt64(ts.TotalSeconds).ToString();
		// The signature is the Base64 of the salt plus timestamp in the platform default encoding,
		// followed by "|" and the plain timestamp.
		string signature = Convert.ToBase64String(System.Text.Encoding.Default.GetBytes("YOUR_SIGNATURE_SALT"+timeStamp))+"|"+timeStamp;
		int type = 1;
		string url = "https://auth.example/pub/getCode";
		VerifyCodeData data = new VerifyCodeData();
		data.userPhone = phone;
		data.timeStamp = timeStamp;
		data.signature = signature;
		data.type = type;
		JsonData jd= JsonMapper.ToJson(data);
		Debug.Log("Url: "+url+jd.ToString());
		StartCoroutine(postRequest(url,jd.ToString()));

	}

	private IEnumerator postRequest(string url,string data){
		Dictionary<string,string> headers = new Dictionary<string, string>();
		headers["Content-Type"] = "application/json";
		byte[] bs = System.Text.Encoding.UTF8.GetBytes(data);
		WWW getData = new WWW(url,bs,headers);
		yield return getData;
		// error is set on network or HTTP failure; only otherwise is the body parsed.
		if (getData.error != null) {
			Debug.Log(getData.error);
				} else {
			Debug.Log(getData.text);
			JsonData codeData = JsonMapper.ToObject(getData.text);
			string code = codeData["code"].ToString();
			// The code is compared as text, so only the string "200" starts registration.
			if(code == "200"){
				string verifyCode = codeData["verifyCode"].ToString();
				Debug.Log("VerifyCode: "+verifyCode);
				checkVerifyCode(verifyCode);
			}
				}
				// Disposal runs on both paths, releasing the request after its result is read.
				getData.Dispose ();
				getData = null;
	}

	public void checkVerifyCode(string code){
		string url = "https://auth.example/pub/reg";
		RegData data = new RegData();
		data.userPhone = phone;
		data.passwd = "YOUR_PASSWORD";
		data.verifyCode = code;
		JsonData jd = JsonMapper.ToJson(data);
		Debug.Log("url: "+url);
		StartCoroutine(checkCode(url,jd.ToString()));
	}

	private IEnumerator checkCode(string url,string data){
		Dictionary<string,string> header = new Dictionary<string, string>();
		header["Content-Type"] = "application/json";
		header["platform"] = "web";
		byte[] bs = System.Text.Encoding.UTF8.GetBytes(data);
		WWW getData = new WWW(url,bs,header);
		yield return getData;
		if (getData.error != null) {
			Debug.Log(getData.error);
				} else {
			Debug.Log(getData.text);
				}
				getData.Dispose ();
				getData = null;
	}
}
