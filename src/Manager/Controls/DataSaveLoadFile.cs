/*
 * Writes save objects to disk as UTF-8 JSON and reads them back through a lazily created
 * singleton. Save serializes into a uniquely named file under the Temp folder, swaps it in for the
 * target under persistentDataPath while keeping the old file as a .bak, and can copy the result
 * into a caller-given backup folder while pruning old sibling folders. TryLoad reads the target
 * and falls back to the .bak, taking the same per-path lock as Save so a read never overlaps a
 * write of that file within this process. SaveSetting and TryLoadSetting work under
 * Application.dataPath with a fixed temp name, no lock and no .bak.
 */
using System;
using UnityEngine;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading;

namespace Framework
{
    public class DataSaveLoadFile
    {
        // 文件路径级别的锁集合，避免多线程/多协程同时访问同一文件
        private static readonly Dictionary<string, object> filePathToLock = new Dictionary<string, object>();
        private static readonly object fileLocksGuard = new object();

        /// <summary>
        /// Returns one lock object per exact path string, created on first request; the dictionary
        /// is touched only under fileLocksGuard so that two threads asking for a new path receive
        /// the same object. Entries are never removed; a null or empty path shares the guard
        /// itself.
        /// </summary>
        private static object GetFileLock(string absolutePath)
        {
            if (string.IsNullOrEmpty(absolutePath))
            {
                return fileLocksGuard;
            }

            lock (fileLocksGuard)
            {
                if (filePathToLock.TryGetValue(absolutePath, out var locker))
                {
                    return locker;
                }

                locker = new object();
                filePathToLock[absolutePath] = locker;
                return locker;
            }
        }

        private static DataSaveLoadFile instance;
        public static DataSaveLoadFile Instance()
        {
            if (!Application.isPlaying)
            {
                return null;
            }

            if (instance == null)
            {
                instance = new DataSaveLoadFile();
            }

            return instance;
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="data">要保存的数据</param>
        /// <param name="fileName">保存的名称</param>
        /// <param name="isBackUps">是否需要备份</param>
        /// <param name="backUpsDir">备份存放目录（可选）</param>
        public void Save(ISaveData data, string fileName, bool isBackUps = false, string backUpsDir = null)
        {
            // fileName is appended as is, so it must begin with '/' like the Consts names, e.g.
            // persistentDataPath + "/SteamCloud_MapData.sav".
            var tempDir = Application.persistentDataPath + Main.consts.TEMP_FILE;
            var targetFilePath = Application.persistentDataPath + fileName;

            // 序列化与写入获取每文件锁，串行化到同一文件的并发写
            lock (GetFileLock(targetFilePath))
            {
                // 临时文件使用唯一名称，彻底避免与其他进程/线程撞名
                var uniqueTempPath = tempDir + fileName + "." + Guid.NewGuid().ToString("N") + ".tmp";
                try
                {
                    // A null object returns here before any file exists, leaving the current save
                    // and its .bak untouched.
                    if (data == null)
                    {
                        Debug.LogError("保存失败：data 为 null");
                        return;
                    }

                    // 序列化
                    string jsonStr = JsonConvert.SerializeObject(data);
                    // Encoding.UTF8.GetBytes adds no byte-order mark; TryLoad reads the text back
                    // as UTF-8.
                    byte[] dataBytes = Encoding.UTF8.GetBytes(jsonStr);

                    // 确保临时目录存在
                    if (!Directory.Exists(tempDir))
                    {
                        // Only tempDir itself is created, so fileName must not name a subfolder.
                        Directory.CreateDirectory(tempDir);
                    }

                    // 写入临时文件（带 WriteThrough）
                    using (var fs = new FileStream(uniqueTempPath, FileMode.Create, FileAccess.Write, FileShare.None, 4096, FileOptions.WriteThrough))
                    {
                        // The using block closes the stream before the swap below, since
                        // File.Replace and File.Move cannot proceed while this handle holds the
                        // file with FileShare.None; WriteThrough and Flush push the bytes out
                        // first.
                        fs.Write(dataBytes, 0, dataBytes.Length);
                        fs.Flush();
                    }

                    // 重试替换/移动，解决 Windows 下短暂被占用导致的 IO 异常
                    int retryCount = 0;
                    // Up to three attempts: after the first IOException it sleeps 50 ms, after the
                    // second 100 ms, and the third is rethrown to the outer catch, which logs and
                    // removes the temp file. Other exception types skip the retries.
                    while (true)
                    {
                        try
                        {
                            if (File.Exists(targetFilePath))
                            {
                                string bakPath = targetFilePath + ".bak";
                                // File.Replace moves the temp file onto the target and keeps the
                                // previous target as target.bak, the copy TryLoad falls back to;
                                // each save overwrites that .bak, so it is always one save behind.
                                File.Replace(uniqueTempPath, targetFilePath, bakPath);
                            }
                            else
                            {
                                // First save of this name: nothing to replace, so no .bak is made
                                // yet.
                                File.Move(uniqueTempPath, targetFilePath);
                            }
                            break;
                        }
                        catch (IOException)
                        {
                            retryCount++;
                            if (retryCount >= 3)
                            {
                                throw;
                            }
                            Thread.Sleep(50 * retryCount);
                        }
                    }

                    // 备份到用户提供的目录
                    if (isBackUps)
                    {
                        try
                        {
                            if (!string.IsNullOrEmpty(backUpsDir))
                            {
                                if (!Directory.Exists(backUpsDir))
                                {
                                    Directory.CreateDirectory(backUpsDir);
                                }
                                string backUpsPath = backUpsDir + "/" + fileName;
                                File.Copy(targetFilePath, backUpsPath, true);

                                // 只保留最近20个备份（备份目录名为时间戳数字）
                                var parentDir = new DirectoryInfo(backUpsDir).Parent;
                                if (parentDir != null)
                                {
                                    // Pruning looks at every sibling of backUpsDir, but only names
                                    // that parse as long can be picked, and at most one folder
                                    // goes per call; with 21 siblings named 100, 250, ... and
                                    // "misc", the one named 100 is deleted.
                                    var backupDirs = parentDir.GetDirectories();
                                    if (backupDirs.Length > 20)
                                    {
                                        long minTimeStamp = long.MaxValue;
                                        DirectoryInfo oldestDir = null;
                                        for (int i = 0; i < backupDirs.Length; i++)
                                        {
                                            if (long.TryParse(backupDirs[i].Name, out var ts))
                                            {
                                                if (ts < minTimeStamp)
                                                {
                                                    minTimeStamp = ts;
                                                    oldestDir = backupDirs[i];
                                                }
                                            }
                                        }
                                        // oldestDir stays null when no sibling name parses, and
                                        // then nothing is deleted.
                                        if (oldestDir != null && minTimeStamp != long.MaxValue)
                                        {
                                            try
                                            {
                                                Directory.Delete(oldestDir.FullName, true);
                                            }
                                            catch
                                            {
                                                // 删除可能被占用的情况下安静忽略
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception bEx)
                        {
                            // By this point the main save has already been swapped in, so a backup
                            // failure only warns.
                            Debug.LogWarning("备份保存失败：" + bEx.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError("保存失败：" + ex.Message);
                    // 清理残留的临时文件
                    try
                    {
                        if (File.Exists(uniqueTempPath))
                        {
                            File.Delete(uniqueTempPath);
                        }
                    }
                    catch
                    {
                        // 忽略清理失败
                    }
                }
            }
        }

        /// <summary>
        /// 保存设置
        /// </summary>
        public void SaveSetting(ISaveData data, string fileName)
        {
            // Unlike Save, paths sit under Application.dataPath, the temp name is fixed, and there
            // is no lock, retry or .bak; serialization runs outside the try, so its exceptions
            // reach the caller.
            string tempFilePath = Application.dataPath + Main.consts.TEMP_FILE + fileName;
            string targetFilePath = Application.dataPath + fileName;

            string jsonStr = JsonConvert.SerializeObject(data);
            byte[] dataBytes = Encoding.UTF8.GetBytes(jsonStr);

            try
            {
                // 确保临时目录存在
                if (!File.Exists(Application.dataPath + Main.consts.TEMP_FILE))
                {
                    // File.Exists is false for a folder, so this call is reached on every save;
                    // CreateDirectory does nothing when the folder already exists.
                    Directory.CreateDirectory(Application.dataPath + Main.consts.TEMP_FILE);
                }

                // 写入临时文件
                using FileStream fs = new FileStream(tempFilePath, FileMode.Create);
                fs.Write(dataBytes, 0, dataBytes.Length);
                // Closed explicitly because the using declaration would dispose only at the end of
                // the method, after the replace below, which needs the file closed.
                fs.Close();

                // 替换目标文件
                if (File.Exists(targetFilePath))
                {
                    File.Replace(tempFilePath, targetFilePath, null);
                }
                else
                {
                    File.Move(tempFilePath, targetFilePath);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("保存失败：" + ex.Message);
                if (File.Exists(tempFilePath))
                {
                    File.Delete(tempFilePath);
                }
            }
        }


        /// <summary>
        /// Any read or parse exception on the main file is swallowed and the .bak is tried next;
        /// empty, whitespace-only or literal "null" content, the text JsonConvert writes for a null
        /// object, counts as missing.
        /// </summary>
        public bool TryLoad<T>(string fileName, out T data)
        {
            string path = Application.persistentDataPath + fileName;
            // 与 Save 共用同一文件锁，确保读取发生在写入完成之后
            lock (GetFileLock(path))
            {
                // 先尝试主文件
                try
                {
                    if (File.Exists(path))
                    {
                        string fileContent = File.ReadAllText(path, Encoding.UTF8);
                        if (!string.IsNullOrWhiteSpace(fileContent) && fileContent != "null")
                        {
                            data = Main.utils.stringToT<T>(fileContent);
                            return true;
                        }
                    }
                }
                catch (Exception)
                {
                    // 忽略，后续尝试备份
                }

                // 再尝试备份文件 .bak（Windows File.Replace 会产生 .bak）
                try
                {
                    string backPath = path + ".bak";
                    if (File.Exists(backPath))
                    {
                        string backContent = File.ReadAllText(backPath, Encoding.UTF8);
                        if (!string.IsNullOrWhiteSpace(backContent) && backContent != "null")
                        {
                            data = Main.utils.stringToT<T>(backContent);
                            // 将备份恢复为主文件，后续更稳定（尽量捕获异常）
                            try
                            {
                                // A successful .bak read is copied over the main file so later
                                // loads start from it; if the copy fails the data is still
                                // returned.
                                File.Copy(backPath, path, true);
                            }
                            catch
                            {
                            }
                            return true;
                        }
                    }
                }
                catch (Exception)
                {
                    // 忽略备份读取异常
                }

                // Neither file gave data: data is default(T), which is null for class types.
                data = default;
                return false;
            }
        }
        
       
        /// <summary>
        /// 读取设置文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="data"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public bool TryLoadSetting<T>(string fileName, out T data)
        {
            // No lock and no fallback, so a read or parse exception propagates; the whole file is
            // read into a buffer sized by its length.
            if (File.Exists(Application.dataPath + fileName))
            {
                using FileStream fs = new FileStream(Application.dataPath + fileName, FileMode.Open);
                byte[] dataBytes = new byte[fs.Length];
                fs.Read(dataBytes, 0, (int)fs.Length);
                string str = Encoding.UTF8.GetString(dataBytes, 0, dataBytes.Length);
                data = Main.utils.stringToT<T>(str);
                fs.Close();
                return true;
            }
            else
            {
                data = default;
                return false;
            }
        }

        public void  ClearAllData()
        {
            // Only files directly in persistentDataPath whose names end in .sav are deleted; the
            // .sav.bak copies and anything in the Temp folder do not match.
            var filePaths = Directory.GetFiles(Application.persistentDataPath,"*.sav");
            for (var i = 0; i < filePaths.Length; i++)
            {
                //清空方法：删除
                File.Delete(filePaths[i]);
            }
        }

        
    }
}
