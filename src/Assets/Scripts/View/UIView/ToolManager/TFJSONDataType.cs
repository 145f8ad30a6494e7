/*
 * A lazily created singleton that holds the login session string and offers small JSON conversion
 * helpers from LitJson. It also builds request URLs by inserting the session id between the path
 * parts the caller gives.
 */
using LitJson;

public class TFJSONDataType {
    private static TFJSONDataType instance;

    private string logingIpstr;

    public static TFJSONDataType GetInstance {
        get {
            if (instance == null) {
                instance = new TFJSONDataType();
            }
            return instance;
        }
    }

    public string LogingIpstr {
        get { return logingIpstr; }
        set { logingIpstr = value; }
    }

    /// <summary>
    /// 转换成字符串
    /// </summary>
    public string JsonToString(string json) {
        string value = json;
        return value;
    }

    /// <summary>
    /// 转换成Int
    /// </summary>
    public int JsonToInt(string json) {
        // int.Parse throws on text that is not an integer.
        int value = int.Parse(json);
        return value;
    }

    /// <summary>
    /// 转换长整形
    /// </summary>
    public long JsonToLong(JsonData json) {
        long value = (long)json;
        return value;
    }

    /// <summary>
    /// 对象
    /// </summary>
    public JsonData JsonToClass(JsonData json) {
        // Writing the data to JSON text and parsing it again gives a new JsonData tree that is
        // separate from the input.
        string strJson = JsonMapper.ToJson(json);
        JsonData data = JsonMapper.ToObject(strJson);
        return data;
    }

    /// <summary>
    /// 数组
    /// </summary>
    public JsonData JsonToArray(JsonData json) {
        string strJson = JsonMapper.ToJson(json);
        JsonData data = JsonMapper.ToObject(strJson);
        return data;
    }

    /// <summary>
    /// 请求路径
    /// </summary>
    public string RequestPath(string curcenter, string curend) {
        // For example, curcenter "a?" and curend "&b" give serverIp + "a?jsessionid=" + the
        // session + "&b". The caller supplies the separators.
        string val = "jsessionid=" + GetInstance.LogingIpstr;
        string url = TFNetWorkManager.serverIp + curcenter + val + curend;
        return url;
    }
}
