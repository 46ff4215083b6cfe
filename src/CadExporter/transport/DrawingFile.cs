/*
 * Carries a drawing's name, path and raw bytes. Data stays null unless set directly or filled by
 * LoadContent, which reads the whole file at Path and does nothing when Path is null or empty.
 */
using System.IO;

namespace CadExporter.transport
{
    public class DrawingFile
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public byte[] Data { get; set; }

        public DrawingFile()
        {
        }

        public DrawingFile(string name, string path)
        {
            Name = name;
            Path = path;
        }

        public void LoadContent()
        {
            if (!string.IsNullOrEmpty(Path))
            {
                Data = File.ReadAllBytes(Path);
            }
        }
    }
}
