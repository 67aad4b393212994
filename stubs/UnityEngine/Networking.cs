// Stands in for Unity's UnityWebRequest: real HTTP through .NET's HttpClient to the addresses the
// code names, which follows the usual HTTP_PROXY setting. The request is done when SendWebRequest
// returns; the coroutine resumes on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        HttpRequestMessage request;
        public Result result = Result.InProgress;
        public string error;
        public DownloadHandler downloadHandler = new DownloadHandler();

        UnityWebRequest(HttpMethod method, string url, HttpContent content)
        {
            request = new HttpRequestMessage(method, url) { Content = content };
        }

        public static UnityWebRequest Get(string url)
        {
            return new UnityWebRequest(HttpMethod.Get, url, null);
        }

        public static UnityWebRequest Post(string url, WWWForm form)
        {
            return new UnityWebRequest(HttpMethod.Post, url, new FormUrlEncodedContent(form.fields));
        }

        public static UnityWebRequest Post(string url, List<IMultipartFormSection> multipartFormSections)
        {
            MultipartFormDataContent content = new MultipartFormDataContent();
            foreach (IMultipartFormSection section in multipartFormSections)
            {
                if (section.fileName == null)
                {
                    content.Add(new ByteArrayContent(section.sectionData), section.sectionName);
                }
                else
                {
                    content.Add(new ByteArrayContent(section.sectionData), section.sectionName, section.fileName);
                }
            }
            return new UnityWebRequest(HttpMethod.Post, url, content);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                // The 10-second limit is fixed here and cannot be changed per request, unlike
                // Unity, whose request timeout defaults to 0, meaning no limit.
                using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
                {
                    HttpResponseMessage response = client.Send(request);
                    downloadHandler.data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                    error = response.IsSuccessStatusCode ? null : string.Format("HTTP/1.1 {0} {1}", (int)response.StatusCode, response.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = "Cannot connect to destination host: " + (e.InnerException ?? e).Message;
            }
            return new UnityWebRequestAsyncOperation();
        }

        public void Dispose()
        {
            request.Dispose();
        }
    }

    public class UnityWebRequestAsyncOperation
    {
    }

    public class DownloadHandler
    {
        public byte[] data = new byte[0];

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(data); }
        }
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>
        /// Any request's bytes are decoded here, because GetTexture below attaches a plain
        /// DownloadHandler; Unity needs a request made by UnityWebRequestTexture.GetTexture, whose
        /// handler is a DownloadHandlerTexture.
        /// </summary>
        public static Texture2D GetContent(UnityWebRequest www)
        {
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(www.downloadHandler.data);
            return texture;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return UnityWebRequest.Get(uri);
        }
    }

    public interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
        string fileName { get; }
    }

    public class MultipartFormDataSection : IMultipartFormSection
    {
        public string sectionName { get; }
        public byte[] sectionData { get; }
        public string fileName { get { return null; } }

        public MultipartFormDataSection(string name, string data)
        {
            sectionName = name;
            sectionData = System.Text.Encoding.UTF8.GetBytes(data);
        }
    }

    // An anonymous file section: the file name names it.
    public class MultipartFormFileSection : IMultipartFormSection
    {
        public string sectionName { get { return "file"; } }
        public byte[] sectionData { get; }
        public string fileName { get; }

        public MultipartFormFileSection(string fileName, byte[] data)
        {
            this.fileName = fileName;
            sectionData = data;
        }
    }
}
