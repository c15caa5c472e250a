using UnityEngine;
using System.Collections;
using LitJson;

public class WWWUtil : MonoBehaviour
{
  /// <summary>
  /// Seconds TimeoutRoutine waits before disposing a request that has not finished.
  /// </summary>
  private const float TIMEOUT = 30f;
  /// <summary>
  /// Retry checks and then decrements, so with 2 a request gets up to three attempts: the first,
  /// then counts 2 and 1 both pass, and at 0 the popup is shown.
  /// </summary>
  private const int MAX_RETRY = 2;
  private static WWWUtil instance_ = null;
  /// <summary>
  /// The single request RetryGet reissues; every request that reaches Retry or the "Retry" fail
  /// path overwrites it.
  /// </summary>
  private static WWWData data_;

	#region WWW
  public void Get(string param, GameObject receiver, string successMethod, string failMethod = "")
  {
    WWWData data = new WWWData();
    data.www = null;
    if (param.StartsWith("http://"))
    {
      data.url = param;
      data.isGamePacket = false;
    }
    else
    {
      data.url = ServerInfo.url;

      if (ServerInfo.encode)
      {
        // Example: "/login?id=a" appends "/login" to the URL and puts the encoded "id=a" in the
        // "epp" field; the non-null form then makes GetRoutine POST instead of GET.
        int index = param.IndexOf('?');

        if (index < 0)
          data.url += param;
        else
        {
          data.url += param.Substring(0, index);

          data.encoded = true;
          string encoded = Encode(param.Substring(index + 1));

          data.form = new WWWForm();
          data.form.AddField("epp", encoded);
        }
      }
      else
        data.url += param;
      data.isGamePacket = true;
    }
    data.receiver = receiver;
    data.successMethod = successMethod;
    data.failMethod = failMethod;
    data.failed = false;
    data.retryCount = MAX_RETRY;

    DebugLog.Print(data.url);

    // Both coroutines are started by string name so that each can stop the other with
    // StopCoroutine by the same name.
    StartCoroutine("GetRoutine", data);
    StartCoroutine("TimeoutRoutine", data);
  }
	/// <summary>
	/// Builds the URL the same way as Get, but shows no progress overlay and has no timeout, retry
	/// or error check. A failed download just ends without calling the receiver.
	/// </summary>
	public void GetWithoutLock(string param, GameObject receiver, string successMethod)
	{
		WWWData data = new WWWData();
		data.www = null;
		if (param.StartsWith("http://"))
		{
			data.url = param;
			data.isGamePacket = false;
		}
		else
		{
			data.url = ServerInfo.url;
			
			if (ServerInfo.encode)
			{
				int index = param.IndexOf('?');
				
				if (index < 0)
					data.url += param;
				else
				{
					data.url += param.Substring(0, index);
					
					data.encoded = true;
					string encoded = Encode(param.Substring(index + 1));
					
					data.form = new WWWForm();
					data.form.AddField("epp", encoded);
				}
			}
			else
				data.url += param;
			data.isGamePacket = true;
		}
		data.receiver = receiver;
		data.successMethod = successMethod;
		data.failed = false;
		data.retryCount = MAX_RETRY;
		
		DebugLog.Print(data.url);
		
		StartCoroutine("GetRoutineWithoutLock", data);
	}

  public static WWWUtil instance
  {
    get
    {
      // Lazily finds an existing WWWUtil in the scene, or creates a new GameObject carrying one.
      if (null == instance_)
      {
        instance_ = FindObjectOfType(typeof(WWWUtil)) as WWWUtil;

        if (null == instance_)
          instance_ = new GameObject("WWWUtil").AddComponent<WWWUtil>();
      }
      return instance_;
    }
  }

  private string Encode(string param)
  {
    return Base64.Encode3(param);
  }
  private string Decode(string param)
  {
    return Base64.Decode(param);
  }
  private void LoadTitleLevel()
  {
    LevelLoaderUtil.LoadTitleLevel();
  }

  /// <summary>
  /// Popup confirm callback: restores the full retry budget on the stored request before sending it
  /// again.
  /// </summary>
  private void RetryGet()
  {
    data_.failed = false;
    data_.retryCount = MAX_RETRY;
    StartCoroutine("GetRoutine", data_);
    StartCoroutine("TimeoutRoutine", data_);
  }
  private void Retry(WWWData data)
  {
    // The retry count is decremented on this copy, and the copy is what the new coroutines run
    // with.
    data_ = (WWWData)data.Clone();

    if (data_.retryCount-- > 0)
    {
      DebugLog.Print("WWW Retry (" + data_.retryCount + ")");
      StartCoroutine("GetRoutine", data_);
      StartCoroutine("TimeoutRoutine", data_);
    }
    else
      PopupUI.instance.ShowOkCancel(Localization.Localize("ERROR1"), gameObject, "RetryGet", "LoadTitle");
  }

  private IEnumerator GetRoutine(WWWData data)
  {
    ProgressUI.instance.Show();

    if (data.form == null)
      data.www = new WWW(data.url);
    else
      data.www = new WWW(data.url, data.form);

    yield return data.www;

    // Stopping by name ends every TimeoutRoutine started on this component, not only the one for
    // this request.
    StopCoroutine("TimeoutRoutine");

    if (null != data.www && string.IsNullOrEmpty(data.www.error) && data.www.isDone)
    {
      ProgressUI.instance.Hide();

      if (!data.isGamePacket)
        data.receiver.SendMessage(data.successMethod, data.www.text, SendMessageOptions.DontRequireReceiver);
      else
      {
        string decoded;
        if (!data.encoded)
          decoded = WWW.UnEscapeURL(data.www.text);
        else
          decoded = WWW.UnEscapeURL(Decode(data.www.text));
        DebugLog.Print(decoded);

        // Sign-out and session-expiry texts are checked before the JSON error code, and both lead
        // to a popup that calls "LoadTitle".
        if (decoded.Contains("signed-out"))
          PopupUI.instance.ShowOk(Localization.Localize("ERROR18"), gameObject, "LoadTitle");
        else if (decoded.Contains("session-expired"))
          PopupUI.instance.ShowOk(Localization.Localize("ERROR2"), gameObject, "LoadTitle");
        else if (IsError(decoded))
        {
          // "Retry" and "LoadTitle" are special fail names that open popups; any other name is
          // called on the receiver with the reason text from GetError.
          if (data.failMethod == "Retry")
          {
            data_ = data;
            PopupUI.instance.ShowOkCancel(Localization.Localize("ERROR1"), gameObject, "RetryGet", "LoadTitle");
          }
          else if (data.failMethod == "LoadTitle")
          {
            string errorType = GetError(decoded);
            PopupUI.instance.ShowOk(string.Format(Localization.Localize("ERROR4"), errorType), gameObject, "LoadTitle");
          }
          else
          {
            string error = GetError(decoded);
            data.receiver.SendMessage(data.failMethod, error, SendMessageOptions.DontRequireReceiver);
          }
        }
        else if (null != data.receiver)
        {
          // The receiver gets the response DATE header through SetServerTime before its success
          // method runs.
          data.receiver.SendMessage("SetServerTime", data.www.responseHeaders["DATE"], SendMessageOptions.DontRequireReceiver);
          data.receiver.SendMessage(data.successMethod, decoded, SendMessageOptions.DontRequireReceiver);
        }
      }
    }
    else if (!data.failed)
    {
      Debug.Log("WWW Failed");

      data.failed = true;

      ProgressUI.instance.Hide();

      Retry(data);
    }
  }
  private IEnumerator TimeoutRoutine(WWWData data)
  {
    yield return new WaitForSeconds(TIMEOUT);

    if (!data.failed)
    {
      // Also stops by name; the WWW is disposed and nulled so the stopped download cannot deliver,
      // then Retry starts fresh coroutines.
      StopCoroutine("GetRoutine");

      data.failed = true;

      if (null != data.www)
      {
        DebugLog.Print("WWW Timeout!");

        data.www.Dispose();
        data.www = null;

        ProgressUI.instance.Hide();

        Retry(data);
      }
    }
  }
	private IEnumerator GetRoutineWithoutLock(WWWData data)
	{
		if (data.form == null)
			data.www = new WWW(data.url);
		else
			data.www = new WWW(data.url, data.form);
		
		yield return data.www;
		
		if (null != data.www && string.IsNullOrEmpty(data.www.error) && data.www.isDone)
		{
			if (!data.isGamePacket)
				data.receiver.SendMessage(data.successMethod, data.www.text, SendMessageOptions.DontRequireReceiver);
			else
			{
				string decoded;
				if (!data.encoded)
					decoded = WWW.UnEscapeURL(data.www.text);
				else
					decoded = WWW.UnEscapeURL(Decode(data.www.text));
				DebugLog.Print(decoded);
				
				if (null != data.receiver)
					data.receiver.SendMessage(data.successMethod, decoded, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
  /// <summary>
  /// Returns "EmptyResponse" for an empty string and an empty string when "err" is missing or zero.
  /// Otherwise it returns the "reason" value, or "UnknownError" if there is none. Example:
  /// {"err":3,"reason":"NoGold"} gives "NoGold", while {"err":0} gives "". The whole token stream
  /// is read, so a later duplicate property wins.
  /// </summary>
  public static string GetError(string result)
  {
    if (result.Length == 0)
      return "EmptyResponse";

    int errCode = 0;
    string reason = "UnknownError";

    JsonReader reader = new JsonReader(result);
    while (reader.Read())
    {
      if (JsonUtil.IsPropertyName(reader, "err"))
        errCode = JsonUtil.GetValueInt(reader);
      else if (JsonUtil.IsPropertyName(reader, "reason"))
        reason = JsonUtil.GetValue(reader);
    }

    if (errCode == 0)
      return string.Empty;

    return reason;
  }
  /// <summary>
  /// An empty response counts as an error, because GetError turns it into "EmptyResponse".
  /// </summary>
  public static bool IsError(string result)
  {
    return (GetError(result) != string.Empty);
  }

	#endregion WWW
}
