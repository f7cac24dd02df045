using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Posts messages to the game server; each request is awaited in a coroutine, so callbacks run on
/// the main loop.
/// </summary>
public class ServerConnection : MonoBehaviour
{
    public class Response<T>
    {
        public bool Success;
        public string Error;
        public T Result;
    }

    public string serverUrl = "http://127.0.0.1:8080";

    public void SendStartup(long version, Action<Response<Messages.StartupResult>> callback)
    {
        StartCoroutine(Post("/startup", new Messages.Startup { version = version }, callback));
    }

    /// <summary>
    /// Posts to /event/ followed by the message's type name, for example /event/TrackScore.
    /// </summary>
    public void SubmitEvent<T>(T message)
    {
        StartCoroutine(Post<T>("/event/" + typeof(T).Name, message, null));
    }

    IEnumerator Post<T>(string path, object message, Action<Response<T>> callback)
    {
        UnityWebRequest request = UnityWebRequest.Post(serverUrl + path, JsonUtility.ToJson(message), "application/json");
        yield return request.SendWebRequest();

        var response = new Response<T> { Success = request.result == UnityWebRequest.Result.Success, Error = request.error };
        if (callback != null)
        {
            if (response.Success)
            {
                response.Result = JsonUtility.FromJson<T>(request.downloadHandler.text);
            }
            callback(response);
        }
    }
}
