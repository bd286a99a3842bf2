using System;
using UnityEngine;

using ExecuteStatusAction = System.Action<int, int>;
using FinishWithResultAction = System.Action<int, byte[]>;
using ICSharpCode.SharpZipLib.GZip;

namespace Ixberex
{
    /// <summary>
    /// 数据表刷新回调
    /// </summary>
    public delegate void DTableOnParse(byte[] data);
}
