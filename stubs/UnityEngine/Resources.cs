// Stand-in for Unity's engine: Resources, the assets under the game's Resources folder, here the Resources folder
// next to the program: .txt and .xml as TextAsset, .png as Texture2D, .wav as AudioClip.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(folder)) return null;
			string name = Path.GetFileName(path);
			return Directory.GetFiles(folder)
				.Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
				.Select(Asset).FirstOrDefault(a => systemTypeInstance.IsInstanceOfType(a));
		}

		static Object Asset(string file)
		{
			if (loaded.TryGetValue(file, out Object asset)) return asset;
			byte[] bytes = File.ReadAllBytes(file);
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".txt": case ".xml": asset = new TextAsset { text = File.ReadAllText(file) }; break;
				case ".png": asset = new Texture2D(BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20))); break;
				case ".wav": asset = new AudioClip { length = WavLength(bytes) }; break;
				default: return null;
			}
			asset.name = Path.GetFileNameWithoutExtension(file);
			return loaded[file] = asset;
		}

		// Walks the RIFF chunks: the data's size over the bytes per second of the "fmt " chunk.
		static float WavLength(byte[] b)
		{
			int byteRate = 0;
			for (int i = 12; i + 8 <= b.Length; )
			{
				string id = Encoding.ASCII.GetString(b, i, 4);
				int size = BitConverter.ToInt32(b, i + 4);
				if (id == "fmt ") byteRate = BitConverter.ToInt32(b, i + 16);
				else if (id == "data" && byteRate > 0) return (float)Math.Min((uint)size, b.Length - i - 8) / byteRate;
				i += 8 + size + (size & 1);
			}
			return 0;
		}
	}
}
