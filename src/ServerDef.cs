/*
 * Picks server addresses from BuildConfig's build type (China, global or neither) and its
 * environment. Each getter reads Singleton<BuildConfig>.Instance again on every call. The API
 * classes copy HOST into static MODULE fields only once, so a later change to the config does not
 * reach them.
 */
using UnityEngine;

public class ServerDef
{
	public static string WEB_SOCEKT_HOST
	{
		get
		{
			// Only China builds choose the socket address by environment; global builds and builds
			// of neither type share one address.
			if (Singleton<BuildConfig>.Instance.IsChinaVersion()) {
        if (Singleton<BuildConfig>.Instance.Env == "development") {
          return "ws://203.0.113.1:4001";
        } else {
          return "ws://203.0.113.2:4001";
        }
			} else if (Singleton<BuildConfig>.Instance.IsGlobalVersion()) {
        return "ws://203.0.113.3:4001";
      } else {
				return "ws://203.0.113.3:4001";
			}
		}
	}

	public static string HOST
	{
		get
		{
			if (Singleton<BuildConfig>.Instance.IsChinaVersion()) {
        switch (Singleton<BuildConfig>.Instance.Env) {
          case "development": return "https://unity-test.cn-server.example";
          case "release":     return "https://release.cn-server.example";
          case "production":  return "https://cn-server.example";
          default:            return "https://unity-test.cn-server.example";
        }

			} else if(Singleton<BuildConfig>.Instance.IsGlobalVersion()) {
        switch (Singleton<BuildConfig>.Instance.Env) {
          case "development": return "https://develop.global-server.example";
          case "release":     return "https://release.global-server.example";
          case "production":  return "https://www.global-server.example";
          // Unlike the China branch, an unknown Env here falls back to the release host rather
          // than the development one.
          default:            return "https://release.global-server.example";
        }

      }
			else {
				return "https://unity-test.global-server.example";
			}
		}
	}

	public static string iTunesHost {
		get {
			// China builds and builds of neither type use the China storefront path; global builds
			// use the US one.
			if (Singleton<BuildConfig>.Instance.IsChinaVersion()) {
				return "http://itunes.apple.com/cn/";
			} else if (Singleton<BuildConfig>.Instance.IsGlobalVersion()) {
				return "http://itunes.apple.com/us/";
			} else {
				return "http://itunes.apple.com/cn/";
			}
		}
	}
}
