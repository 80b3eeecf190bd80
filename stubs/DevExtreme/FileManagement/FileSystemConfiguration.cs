// Stand-in for DevExtreme.AspNet.Mvc.FileManagement (not available here): the command names, the
// configuration and the folder provider that the file manager widget's remote provider works with.
using Microsoft.AspNetCore.Http;

namespace DevExtreme.AspNet.Mvc.FileManagement
{
    // The "command" values that the client's RemoteFileSystemProvider sends.
    public enum FileSystemCommand
    {
        GetDirContents,
        CreateDir,
        Rename,
        Move,
        Copy,
        Remove,
        UploadChunk,
        AbortUpload,
        Download
    }

    public class PhysicalFileSystemProvider
    {
        public PhysicalFileSystemProvider(string rootPath)
        {
            RootPath = rootPath;
        }

        public string RootPath { get; }
    }

    public class FileSystemConfiguration
    {
        public HttpRequest Request { get; set; }
        public PhysicalFileSystemProvider FileSystemProvider { get; set; }
        // Extensions such as ".mp3"; null or empty allows every file.
        public string[] AllowedFileExtensions { get; set; }
        public bool AllowUpload { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowMove { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowRename { get; set; }
        public bool AllowCopy { get; set; }
    }
}
