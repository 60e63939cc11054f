using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Downloads images by URL (the news feed's thumbnails and pictures) and keeps them: in memory for
/// the session, and as files in the device's cache folder, so an image is downloaded once. Loads of
/// the same URL share one download.
/// </summary>
public class CachedURLImageLoader : MonoBehaviour
{
	private static CachedURLImageLoader _instance;

	private readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
	private readonly HashSet<string> inFlight = new HashSet<string>();
	private readonly Dictionary<string, Coroutine> loading = new Dictionary<string, Coroutine>();
	private readonly Dictionary<string, List<Action<string>>> waiting = new Dictionary<string, List<Action<string>>>();

	public static CachedURLImageLoader Instance
	{
		get {
			if (_instance == null) {
				_instance = AppUtils.GetOrCreateStaticGameObject<CachedURLImageLoader>("CachedURLImageLoader");
			}
			return _instance;
		}
	}

	/// <summary>
	/// The image of the URL once loaded; null before, or when it could not be loaded.
	/// </summary>
	public Texture GetTexture(string url)
	{
		Texture2D texture;
		return url != null && textures.TryGetValue(url, out texture) ? texture : null;
	}

	/// <summary>
	/// Loads the image, and calls onLoaded with the URL when it is loaded (at once when it already
	/// is); a failed load does not call it.
	/// </summary>
	public void Load(string url, Action<string> onLoaded)
	{
		if (string.IsNullOrEmpty(url)) {
			return;
		}
		if (textures.ContainsKey(url)) {
			if (onLoaded != null) {
				onLoaded(url);
			}
			return;
		}
		if (onLoaded != null) {
			List<Action<string>> callbacks;
			if (!waiting.TryGetValue(url, out callbacks)) {
				callbacks = new List<Action<string>>();
				waiting[url] = callbacks;
			}
			callbacks.Add(onLoaded);
		}
		LoadCoroutine(url);
	}

	/// <summary>
	/// Loads the image; a coroutine may wait on the result until the load has ended.
	/// </summary>
	public Coroutine LoadCoroutine(string url)
	{
		if (string.IsNullOrEmpty(url) || textures.ContainsKey(url)) {
			return null;
		}
		Coroutine running;
		if (inFlight.Contains(url)) {
			return loading.TryGetValue(url, out running) ? running : null;
		}
		inFlight.Add(url);
		running = StartCoroutine(LoadTask(url));
		// A load from the cache folder may have ended already, and taken itself off the lists.
		if (inFlight.Contains(url)) {
			loading[url] = running;
		}
		return running;
	}

	private IEnumerator LoadTask(string url)
	{
		string path = CachePath(url);
		byte[] bytes = null;
		if (File.Exists(path)) {
			try {
				bytes = File.ReadAllBytes(path);
			} catch (IOException e) {
				Logger.WarnCh("newsfeed", "Could not read cached image ", path, ": ", e.Message);
			}
		}
		if (bytes == null) {
			WWW www = new WWW(url);
			while (!www.isDone) {
				yield return null;
			}
			if (!string.IsNullOrEmpty(www.error)) {
				Logger.WarnCh("newsfeed", "Could not load image ", url, ": ", www.error);
			} else {
				bytes = www.bytes;
				try {
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					File.WriteAllBytes(path, bytes);
				} catch (IOException e) {
					Logger.WarnCh("newsfeed", "Could not cache image ", path, ": ", e.Message);
				}
			}
		}

		inFlight.Remove(url);
		loading.Remove(url);
		List<Action<string>> callbacks;
		waiting.TryGetValue(url, out callbacks);
		waiting.Remove(url);

		if (bytes != null) {
			Texture2D texture = new Texture2D(2, 2);
			if (texture.LoadImage(bytes)) {
				textures[url] = texture;
				if (callbacks != null) {
					foreach (Action<string> callback in callbacks) {
						callback(url);
					}
				}
			} else {
				Logger.WarnCh("newsfeed", "Not an image: ", url);
			}
		}
	}

	/// <summary>
	/// Where the image of the URL is kept on this device: named by a hash of the URL.
	/// </summary>
	private static string CachePath(string url)
	{
		string name;
		using (SHA1 sha = SHA1.Create()) {
			name = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(url))).Replace("-", string.Empty);
		}
		return Path.Combine(Path.Combine(Application.temporaryCachePath, "urlimages"), name);
	}
}
