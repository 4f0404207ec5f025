/*
 * Declares a parameterless change-notification delegate and the three reading states of a request.
 */
using UnityEngine;
using UnityEngine.Events;


using ICSharpCode.SharpZipLib.GZip;

namespace HTTP
{
    public delegate void ContentsChangedDelegate();

    public enum RequestState
    {
        Waiting = 0,
        Reading,
        Done
    }
}
