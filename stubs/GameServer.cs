// Stand-in for the game's server: an HttpListener on a loopback URL that holds the state JSON it was started
// with and answers the game's requests from it. Prints "[server] path request -> response".
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public class GameServer : IDisposable
{
    // A blank 1x1 PNG: the placeholder avatar art that every GET gets.
    static readonly byte[] blankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");
    readonly HttpListener listener = new HttpListener();
    public readonly JsonObject state;

    public GameServer(string stateJson, string url)
    {
        state = JsonNode.Parse(stateJson).AsObject();
        listener.Prefixes.Add(url);
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Dispose()
    {
        listener.Close();
    }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            byte[] body = blankPng;
            if (context.Request.HttpMethod == "POST")
            {
                string path = context.Request.Url.AbsolutePath.Trim('/');
                string request = new StreamReader(context.Request.InputStream).ReadToEnd();
                string response;
                lock (state)
                {
                    response = Answer(path, JsonNode.Parse(request).AsObject()).ToJsonString();
                }
                Console.WriteLine("[server] " + path + " " + request + " -> " + response);
                body = Encoding.UTF8.GetBytes(response);
            }
            context.Response.OutputStream.Write(body);
            context.Response.Close();
        }
    }

    static JsonObject Refuse(string msg) => new JsonObject { ["code"] = 1, ["msg"] = msg };

    JsonObject Answer(string path, JsonObject req)
    {
        JsonNode config = state["config"];
        JsonArray eggs = state["eggs"].AsArray();
        JsonNode friend = state["friends"].AsArray().FirstOrDefault(f => (string)f["nickname"] == (string)req["nickname"]);
        JsonObject answer = new JsonObject { ["code"] = 0 };
        switch (path)
        {
            case "game/user/login":
                JsonObject data = state.DeepClone().AsObject();
                data.Remove("platform");
                answer["data"] = data;
                return answer;
            case "game/egg/gainsell":
                return Sell(eggs, req, answer["data"] = new JsonObject()) ?? answer;
            case "game/egg/stealsell":
                JsonObject refusal = friend == null ? Refuse("no such friend") : Sell(friend["eggs"].AsArray(), req, answer);
                if (refusal != null)
                {
                    return refusal;
                }
                friend["cool_time"] = (int)state["steal_cool_time"];
                answer["cool_time"] = (int)state["steal_cool_time"];
                goto case "game/egg/stealegg/info";
            case "game/egg/stealegg/info":
                if (friend == null)
                {
                    return Refuse("no such friend");
                }
                answer["data"] = new JsonObject { ["nickname"] = (string)friend["nickname"], ["eggs"] = friend["eggs"].DeepClone() };
                return answer;
            case "game/egg/mature":
                if ((int)config["egg_mature_used_times"] >= (int)config["egg_mature_day_times"])
                {
                    return Refuse("no accelerations left today");
                }
                config["egg_mature_used_times"] = (int)config["egg_mature_used_times"] + 1;
                goto case "game/egg/info";
            case "game/egg/info":
                // The chicken lays: the state's laying egg goes to the lowest free pos.
                JsonNode egg = state["laying"].DeepClone();
                egg["pos"] = Enumerable.Range(0, eggs.Count + 1).First(pos => !eggs.Any(e => (int)e["pos"] == pos));
                eggs.Add(egg);
                config["is_layed"] = true;
                config["egg_now_grow_time"] = 0;
                answer["data"] = new JsonObject { ["config"] = config.DeepClone(), ["eggs"] = eggs.DeepClone() };
                return answer;
            case "game/user/remove":
                return (string)req["token"] == (string)state["playerInfo"]["token"] ? answer : Refuse("wrong token");
            default:
                return Refuse("unknown request");
        }
    }

    /// <summary>Takes the egg at pos out of eggs and writes its sold_packet into data; is_ad doubles it and spends a double, save on garbage (egg_type 2).</summary>
    JsonObject Sell(JsonArray eggs, JsonObject req, JsonNode data)
    {
        JsonNode config = state["config"];
        JsonNode egg = eggs.FirstOrDefault(e => (int)e["pos"] == (int)req["pos"]);
        bool isAd = (bool)req["is_ad"] && (int)req["egg_type"] != 2;
        if (egg == null || isAd && (int)config["egg_gain_rate_times"] <= 0)
        {
            return Refuse(egg == null ? "no egg there" : "no doubles left");
        }
        eggs.Remove(egg);
        config["egg_gain_rate_times"] = (int)config["egg_gain_rate_times"] - (isAd ? 1 : 0);
        data["sold_packet"] = (float)egg["eggPrice"] * (isAd ? 2 : 1);
        data["egg_gain_rate_times"] = (int)config["egg_gain_rate_times"];
        return null;
    }
}
