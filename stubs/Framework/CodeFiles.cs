// Stand-in of the host: the code file creator that collects the lines of generated files and
// writes them to disk, with the interface and enums of a code file.
namespace torneTec.FlexRayMM.AbstractGenerator
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    /// <summary>
    /// The sections of a code file, written in this order.
    /// </summary>
    public enum ECodeSection
    {
        Comments,
        Code
    }

    /// <summary>
    /// The kinds of generated files.
    /// </summary>
    public enum EFileType
    {
        trc
    }

    /// <summary>
    /// A generated file whose lines are collected before it is written.
    /// </summary>
    public interface ICodeFile
    {
        /// <summary>
        /// The file's name without its folder.
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// Adds a line to a section. The line may itself contain newlines; it is written as given.
        /// </summary>
        void AddCodeLine(ECodeSection section, string line);
    }

    /// <summary>
    /// Holds the code files of a generator until they are flushed to disk and deleted.
    /// </summary>
    public class CodeFileCreator
    {
        private readonly List<CodeFile> codeFiles = new List<CodeFile>();

        /// <summary>
        /// Creates a file to be written at path. The stand-in writes every file type the same way.
        /// </summary>
        public ICodeFile InstantiateCodeFile(EFileType fileType, string path)
        {
            CodeFile codeFile = new CodeFile(path);
            this.codeFiles.Add(codeFile);
            return codeFile;
        }

        /// <summary>
        /// Writes every file held. A file that cannot be written ends the flush with an
        /// IncompletedCodeGenerationException around the cause.
        /// </summary>
        public void FlushCode()
        {
            foreach (CodeFile codeFile in this.codeFiles)
            {
                try
                {
                    codeFile.Write();
                }
                catch (IOException e)
                {
                    throw new IncompletedCodeGenerationException(e);
                }
                catch (UnauthorizedAccessException e)
                {
                    throw new IncompletedCodeGenerationException(e);
                }
            }
        }

        /// <summary>
        /// Forgets the file; a later flush does not write it.
        /// </summary>
        public void DeleteCodeFile(ICodeFile codeFile)
        {
            this.codeFiles.Remove(codeFile as CodeFile);
        }

        private class CodeFile : ICodeFile
        {
            private readonly string path;
            private readonly List<string> comments = new List<string>();
            private readonly List<string> code = new List<string>();

            public CodeFile(string path)
            {
                if (path == null)
                {
                    throw new ArgumentNullException("path");
                }

                this.path = path;
            }

            public string FileName
            {
                get { return this.path.Substring(this.path.LastIndexOfAny(new[] { '/', '\\' }) + 1); }
            }

            public void AddCodeLine(ECodeSection section, string line)
            {
                if (section == ECodeSection.Comments)
                {
                    this.comments.Add(line);
                }
                else
                {
                    this.code.Add(line);
                }
            }

            /// <summary>
            /// A backslash in the path is read as a folder separator, the path is normalised and
            /// missing folders are created. Comments come first, then code, each line followed by
            /// a newline.
            /// </summary>
            public void Write()
            {
                string fullPath = Path.GetFullPath(this.path.Replace('\\', Path.DirectorySeparatorChar));
                string folder = Path.GetDirectoryName(fullPath);
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                StringBuilder content = new StringBuilder();
                foreach (string line in this.comments)
                {
                    content.Append(line).Append('\n');
                }
                foreach (string line in this.code)
                {
                    content.Append(line).Append('\n');
                }
                File.WriteAllText(fullPath, content.ToString());
            }
        }
    }
}
