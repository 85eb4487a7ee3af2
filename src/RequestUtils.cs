using System;

public static class RequestUtils
{
    /// <summary>Posts js to url: code 0 gives ok the answer's data, else fail gets the code and msg; a network error is code -1.</summary>
    public static void Request(string url, JSONObject js, Action<JSONObject> ok, Action<int, string> fail)
    {
        MySentManager.GetInstance().PostRequest(url, js, (jo) =>
        {
            if (jo["code"].ToInt() == 0)
            {
                ok(jo["data"]);
            }
            else
            {
                fail(jo["code"].ToInt(), jo["msg"]?.ToString());
            }
        }, (error) =>
        {
            fail(-1, error);
        });
    }
}
