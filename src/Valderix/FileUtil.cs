/*
 * Builds paths under Unity's streaming-assets and persistent-data folders and reads, copies and
 * merges text files. The path helpers prepend the Unity root and join segments with Path.Combine.
 * Reading and copying treat a source containing "://" as a URL fetched through WWW and any other
 * path as a local file.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;


namespace Valderix
{
    public static class FileUtil
    {
        public static string JoinPath(params string[] pathParams)
        {
            // Starting from an empty string makes the first segment the start of the path, and no
            // segments give an empty string. A rooted segment later in the list discards
            // everything before it, as Path.Combine does; ("a", "b.txt") gives a/b.txt with the
            // platform separator.
            string path = string.Empty;
            foreach (string pathParam in pathParams)
            {
                path = Path.Combine(path, pathParam);
            }
            return path;
        }

        public static string GetStreamingAssetPath(params string[] pathParams)
        {
            List<string> pathList = new List<string>(pathParams);
            // The Unity root goes first, so relative segments land under it.
            pathList.Insert(0, Application.streamingAssetsPath);

            return JoinPath(pathList.ToArray());
        }

        public static string GetPersistentDataPath(params string[] pathParams)
        {
            List<string> pathList = new List<string>(pathParams);
            pathList.Insert(0, Application.persistentDataPath);

            return JoinPath(pathList.ToArray());
        }

        public static void DeletePersistentFile(params string[] pathParams)
        {
            List<string> pathList = new List<string>(pathParams);
            pathList.Insert(0, Application.persistentDataPath);

            // File.Delete does not throw when the file is absent, but a missing directory throws
            // DirectoryNotFoundException.
            File.Delete(JoinPath(pathList.ToArray()));
        }

        /// <summary>
        /// URL-style paths are read with WWW, blocking this thread in 100 ms sleeps until the
        /// download finishes; a failed download throws, as a missing file does.
        /// </summary>
        public static string GetTextFromFile(string filePath)
        {
            // for streaming asset path on mobile platforms
            if (filePath.Contains("://"))
            {
                // The using block disposes the WWW object on every exit, including the throw
                // below.
                using (WWW www = new WWW(filePath))
                {
                    while (!www.isDone) 
                    {
                        System.Threading.Thread.Sleep(100);
                    }

                    if (!string.IsNullOrEmpty(www.error))
                    {
                        throw new IOException(www.error);
                    }
                    return www.text;
                }
            }

            // for other platforms
            return File.ReadAllText(filePath);
        }

        public static void CopyIfNewer(string srcFilePath, string destFilePath)
        {
            // for streaming asset path on mobile platforms
            if (srcFilePath.Contains("://"))
            {
                // A URL source is always copied and overwrites the destination, with no timestamp
                // comparison.
                File.WriteAllText(destFilePath, GetTextFromFile(srcFilePath));
                return;
            }

            // for other platform
            // check source file exist
            if (!File.Exists(srcFilePath))
            {
                // A missing local source is skipped silently.
                return;
            }
            // no dest file
            if (!File.Exists(destFilePath))
            {
                File.Copy(srcFilePath, destFilePath);
                return;
            }
            
            FileInfo src = new FileInfo(srcFilePath);
            FileInfo dest = new FileInfo(destFilePath);

            // Only a strictly later write time copies; equal times leave the destination
            // untouched.
            if (src.LastWriteTime > dest.LastWriteTime)
            {
                File.Copy(srcFilePath, destFilePath, true);
            }
        }

        //*This method will add a new line after each file
        public static void MergeAllFiles(string[] srcFiles, string destFile)
        {
            // An empty srcFiles array writes an empty destination file. Files holding a and b give
            // a, NewLine, b, NewLine.
            string content = string.Empty;

            foreach (string srcFile in srcFiles)
            {
                content += File.ReadAllText(srcFile) + System.Environment.NewLine;
            }

            File.WriteAllText(destFile, content);
        }

        public static void MergeAllUniqueContentFiles(string[] srcFiles, string destFile)
        {
            string content = string.Empty;

            foreach (string srcFile in srcFiles)
            {
                string fileContent = File.ReadAllText(srcFile);
                
                // This is a substring test against everything merged so far, not a whole-file
                // comparison. After ab, a file holding just b is skipped, and an empty file is
                // always skipped because every string contains the empty string.
                if (!content.Contains(fileContent))
                {
                    content += fileContent + System.Environment.NewLine;
                }
            }

            File.WriteAllText(destFile, content);
        }
    }
}
