using System;
using System.IO;

// File modes; the callers spell them three ways (READ, IOU_READ, IO_READ): one enum with aliases.
public enum EIOUMode
{
	READ = 0,
	WRITE = 1,
	IOU_READ = READ,
	IOU_WRITE = WRITE,
	IO_READ = READ,
	IO_WRITE = WRITE
}

// Binary file access with one open file at a time (a disk file or a byte array).
// Ints and floats are 4 bytes little-endian, strings length-prefixed (BinaryWriter's format).
// Reading past the end or with no file open gives 0 / "" / fewer bytes, as the callers expect of the native library.
public static class IOUtil
{
	static Stream stream;
	static BinaryReader reader;
	static BinaryWriter writer;

	public static bool IOU_OpenFile(string path, EIOUMode mode)
	{
		IOU_CloseFile();
		try
		{
			if (mode == EIOUMode.READ)
			{
				if (!File.Exists(path))
					return false;
				Open(File.OpenRead(path), mode);
			}
			else
			{
				string dir = Path.GetDirectoryName(path);
				if (!string.IsNullOrEmpty(dir))
					Directory.CreateDirectory(dir);
				Open(File.Create(path), mode);
			}
			return true;
		}
		catch (IOException) { return false; }
		catch (UnauthorizedAccessException) { return false; }
	}

	public static bool IOU_OpenMemoryFile(byte[] data, EIOUMode mode)
	{
		IOU_CloseFile();
		if (data == null)
			return false;
		Open(new MemoryStream(data, mode == EIOUMode.WRITE), mode);
		return true;
	}

	static void Open(Stream s, EIOUMode mode)
	{
		stream = s;
		if (mode == EIOUMode.READ)
			reader = new BinaryReader(s);
		else
			writer = new BinaryWriter(s);
	}

	public static void IOU_CloseFile()
	{
		if (writer != null)
			writer.Flush();
		if (stream != null)
			stream.Dispose();
		stream = null;
		reader = null;
		writer = null;
	}

	public static bool IOU_FileExists(string path)
	{
		return File.Exists(path);
	}

	public static int IOU_FileSize(string path)
	{
		return File.Exists(path) ? (int)new FileInfo(path).Length : 0;
	}

	public static DateTime IOU_GetFileModificationDateTime(string path)
	{
		return File.GetLastWriteTime(path);
	}

	static bool CanRead(int bytes)
	{
		return reader != null && stream.Length - stream.Position >= bytes;
	}

	public static int IOU_ReadInt()
	{
		return CanRead(4) ? reader.ReadInt32() : 0;
	}

	public static float IOU_ReadFloat()
	{
		return CanRead(4) ? reader.ReadSingle() : 0f;
	}

	public static string IOU_ReadString()
	{
		if (!CanRead(1))
			return string.Empty;
		try { return reader.ReadString(); }
		catch (EndOfStreamException) { return string.Empty; }
	}

	public static byte[] IOU_ReadBytes(int count)
	{
		return reader != null && count > 0 ? reader.ReadBytes(count) : new byte[0];
	}

	public static void IOU_WriteInt(int value)
	{
		if (writer != null)
			writer.Write(value);
	}

	public static void IOU_WriteFloat(float value)
	{
		if (writer != null)
			writer.Write(value);
	}

	public static void IOU_WriteString(string value)
	{
		if (writer != null)
			writer.Write(value ?? string.Empty);
	}
}
