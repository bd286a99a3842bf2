/*
 * Describes one download: source url, local path, file size and a need-download flag, plus hooks
 * for progress, raw-byte validation, old-file deletion and the final result.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace Ixberex
{
    public interface IDownloadTask
    {
        string localResPath { get; }
        bool needDownload { get; }
        string url { get; }
        int fileSize { get; }
        bool logError { get; }
        void SetDownloadProgress(int totalSize, int download);
        void DeleteOldResFile();
        void OnDownLoadResult(bool result);
        bool OnValidCheck(byte[] raw);
    }
}
