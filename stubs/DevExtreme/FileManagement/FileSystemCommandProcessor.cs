// Stand-in for DevExtreme.AspNet.Mvc.FileManagement (not available here): runs the file manager
// widget's remote commands over the provider's folder and answers
// { success, errorCode, errorText, result } as the client's RemoteFileSystemProvider reads it.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace DevExtreme.AspNet.Mvc.FileManagement
{
    public class FileSystemCommandResult
    {
        private readonly object clientResult;

        public FileSystemCommandResult(object clientResult)
        {
            this.clientResult = clientResult;
        }

        public object GetClientCommandResult()
        {
            return clientResult;
        }
    }

    public class FileSystemCommandProcessor
    {
        // Error codes of the client's file management (error_codes.js).
        private const int NoAccess = 0, FileExists = 1, FileNotFound = 2, DirectoryExists = 3, DirectoryNotFound = 4, WrongFileExtension = 5, InvalidSymbols = 7, Other = 32767;

        private readonly FileSystemConfiguration config;
        private readonly string root;

        public FileSystemCommandProcessor(FileSystemConfiguration config)
        {
            this.config = config;
            root = Path.GetFullPath(config.FileSystemProvider.RootPath).TrimEnd(Path.DirectorySeparatorChar);
        }

        private class FileSystemException : Exception
        {
            public FileSystemException(int code, string message) : base(message)
            {
                Code = code;
            }

            public int Code { get; }
        }

        public FileSystemCommandResult Execute(FileSystemCommand command, string arguments)
        {
            try
            {
                var args = JObject.Parse(string.IsNullOrEmpty(arguments) ? "{}" : arguments);
                var result = Run(command, args);
                return new FileSystemCommandResult(new { success = true, result });
            }
            catch (Exception e)
            {
                var code = e is FileSystemException fe ? fe.Code : Other;
                return new FileSystemCommandResult(new { success = false, errorCode = code, errorText = e.Message });
            }
        }

        private object Run(FileSystemCommand command, JObject args)
        {
            // Download is refused here with NoAccess whatever the configuration, unlike
            // DevExtreme.AspNet.Mvc.FileManagement, which sends the file when AllowDownload is
            // set.
            switch (command)
            {
                case FileSystemCommand.GetDirContents:
                    return GetDirContents(Resolve(args["pathInfo"], true));
                case FileSystemCommand.CreateDir:
                    Require(config.AllowCreate);
                    var newDir = Child(Resolve(args["pathInfo"], true), (string)args["name"]);
                    if (Directory.Exists(newDir) || File.Exists(newDir))
                    {
                        throw new FileSystemException(DirectoryExists, "Directory exists: " + args["name"]);
                    }
                    Directory.CreateDirectory(newDir);
                    return null;
                case FileSystemCommand.Rename:
                    Require(config.AllowRename);
                    var item = Resolve(args["pathInfo"], false);
                    var isDirectory = (bool)args["isDirectory"];
                    CheckItem(item, isDirectory);
                    var renamed = Child(Path.GetDirectoryName(item), (string)args["name"]);
                    CheckItem(renamed, isDirectory, false);
                    Relocate(item, renamed, isDirectory, false);
                    return null;
                case FileSystemCommand.Move:
                case FileSystemCommand.Copy:
                    Require(command == FileSystemCommand.Move ? config.AllowMove : config.AllowCopy);
                    var source = Resolve(args["sourcePathInfo"], false);
                    var sourceIsDirectory = (bool)args["sourceIsDirectory"];
                    CheckItem(source, sourceIsDirectory);
                    var target = Child(Resolve(args["destinationPathInfo"], true), Path.GetFileName(source));
                    if (sourceIsDirectory && (target + Path.DirectorySeparatorChar).StartsWith(source + Path.DirectorySeparatorChar))
                    {
                        throw new FileSystemException(NoAccess, "A folder cannot go into itself.");
                    }
                    CheckItem(target, sourceIsDirectory, false);
                    Relocate(source, target, sourceIsDirectory, command == FileSystemCommand.Copy);
                    return null;
                case FileSystemCommand.Remove:
                    Require(config.AllowDelete);
                    var removed = Resolve(args["pathInfo"], false);
                    var removedIsDirectory = (bool)args["isDirectory"];
                    CheckItem(removed, removedIsDirectory);
                    if (removedIsDirectory)
                    {
                        Directory.Delete(removed, true);
                    }
                    else
                    {
                        File.Delete(removed);
                    }
                    return null;
                case FileSystemCommand.UploadChunk:
                    Require(config.AllowUpload);
                    return UploadChunk(args);
                case FileSystemCommand.AbortUpload:
                    Require(config.AllowUpload);
                    File.Delete(UploadFile((string)args["uploadId"]));
                    return null;
            }
            // Download: none of the callers' configurations permits it.
            throw new FileSystemException(NoAccess, "Command not allowed: " + command);
        }

        private object GetDirContents(string folder)
        {
            if (!Directory.Exists(folder))
            {
                throw new FileSystemException(DirectoryNotFound, "Directory not found.");
            }
            var dirs = new DirectoryInfo(folder).GetDirectories().Select(d => (object)new
            {
                key = Relative(d.FullName),
                name = d.Name,
                isDirectory = true,
                size = 0L,
                dateModified = d.LastWriteTime,
                hasSubDirectories = d.EnumerateDirectories().Any()
            });
            var files = new DirectoryInfo(folder).GetFiles().Where(f => IsAllowed(f.Name)).Select(f => (object)new
            {
                key = Relative(f.FullName),
                name = f.Name,
                isDirectory = false,
                size = f.Length,
                dateModified = f.LastWriteTime,
                hasSubDirectories = false
            });
            return dirs.Concat(files).ToList();
        }

        private object UploadChunk(JObject args)
        {
            var meta = JObject.Parse((string)args["chunkMetadata"]);
            var fileName = (string)meta["FileName"];
            var target = Child(Resolve(args["destinationPathInfo"], true), fileName);
            CheckItem(target, false, false);
            var temp = UploadFile((string)meta["UploadId"]);
            var chunk = config.Request.Form.Files["chunk"];
            using (var stream = new FileStream(temp, (int)meta["Index"] == 0 ? FileMode.Create : FileMode.Append))
            {
                chunk.CopyTo(stream);
            }
            if ((int)meta["Index"] == (int)meta["TotalCount"] - 1)
            {
                File.Move(temp, target);
            }
            return null;
        }

        // The chunks of one upload gather in a temporary file named by the client's upload id (a GUID).
        private static string UploadFile(string uploadId)
        {
            // Chunks gather under the system temp folder here, not in the configuration's
            // UploadTempPath that the library uses.
            var folder = Path.Combine(Path.GetTempPath(), "dx_file_uploads");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, Guid.Parse(uploadId).ToString("N"));
        }

        private void Require(bool allowed)
        {
            if (!allowed)
            {
                throw new FileSystemException(NoAccess, "Access denied.");
            }
        }

        private bool IsAllowed(string fileName)
        {
            return config.AllowedFileExtensions == null || config.AllowedFileExtensions.Length == 0
                || config.AllowedFileExtensions.Any(e => string.Equals(Path.GetExtension(fileName), e, StringComparison.OrdinalIgnoreCase));
        }

        // Checks that an item exists (or, for a target, does not) and that a file has an allowed extension.
        private void CheckItem(string path, bool isDirectory, bool mustExist = true)
        {
            if (!isDirectory && !IsAllowed(path))
            {
                throw new FileSystemException(WrongFileExtension, "File extension not allowed: " + Path.GetFileName(path));
            }
            var exists = Directory.Exists(path) || File.Exists(path);
            if (mustExist && !(isDirectory ? Directory.Exists(path) : File.Exists(path)))
            {
                throw new FileSystemException(isDirectory ? DirectoryNotFound : FileNotFound, "Not found: " + Path.GetFileName(path));
            }
            if (!mustExist && exists)
            {
                throw new FileSystemException(isDirectory ? DirectoryExists : FileExists, "Already exists: " + Path.GetFileName(path));
            }
        }

        private static void Relocate(string source, string target, bool isDirectory, bool copy)
        {
            if (!copy)
            {
                if (isDirectory)
                {
                    Directory.Move(source, target);
                }
                else
                {
                    File.Move(source, target);
                }
            }
            else if (!isDirectory)
            {
                File.Copy(source, target);
            }
            else
            {
                Directory.CreateDirectory(target);
                foreach (var entry in Directory.GetFileSystemEntries(source))
                {
                    Relocate(entry, Path.Combine(target, Path.GetFileName(entry)), Directory.Exists(entry), true);
                }
            }
        }

        // Full path of the item that a client pathInfo ([{key, name}, ...] from the root) names; refuses
        // paths outside the root, and the root itself where an item is meant.
        private string Resolve(JToken pathInfo, bool allowRoot)
        {
            var path = root;
            foreach (var part in pathInfo ?? new JArray())
            {
                path = Child(path, (string)part["name"]);
            }
            if (!allowRoot && path == root)
            {
                throw new FileSystemException(NoAccess, "Access denied.");
            }
            return path;
        }

        private string Child(string folder, string name)
        {
            if (string.IsNullOrEmpty(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.IndexOfAny(new[] { '/', '\\' }) >= 0)
            {
                throw new FileSystemException(InvalidSymbols, "Invalid name: " + name);
            }
            var path = Path.GetFullPath(Path.Combine(folder, name));
            if (!path.StartsWith(root + Path.DirectorySeparatorChar))
            {
                throw new FileSystemException(NoAccess, "Access denied.");
            }
            return path;
        }

        private string Relative(string path)
        {
            return Path.GetRelativePath(root, path).Replace(Path.DirectorySeparatorChar, '/');
        }
    }
}
