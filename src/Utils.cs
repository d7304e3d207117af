/*
 * Small helpers. loadImage reads a picture from a file path, a file:// URL or an http(s) URL and
 * returns it as a texture, or null when it cannot be read or decoded.
 */
using UnityEngine;
using System;
using System.IO;
using System.Net.Http;

public static class Utils
{
	public static Texture2D loadImage(string url)
	{
		if(string.IsNullOrEmpty(url))
		{
			return null;
		}

		byte[] data;
		try
		{
			if(url.StartsWith("http://") || url.StartsWith("https://"))
			{
				using(HttpClient client = new HttpClient())
				{
					client.Timeout = TimeSpan.FromSeconds(5);
					data = client.GetByteArrayAsync(url).Result;
				}
			}
			else
			{
				data = File.ReadAllBytes(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
			}
		}
		catch(Exception)
		{
			return null;
		}

		Texture2D texture = new Texture2D(2, 2);
		return texture.LoadImage(data) ? texture : null;
	}
}
