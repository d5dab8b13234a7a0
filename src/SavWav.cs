/*
 * Saves an AudioClip as a 16-bit PCM WAV file. Save resolves a path under a fixed storage
 * directory and trims silent samples from both ends of the clip. It then reserves a 44-byte zeroed
 * header, writes the sample data, and seeks back to fill in the header from the final stream
 * length and the clip's format. ConvertAndWrite must run before WriteHeader, because the RIFF
 * chunk size is taken from the stream length. The onSaved event is raised after the file is
 * closed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;
 
public static class SavWav {
    /// <summary>
    /// Size in bytes of the RIFF/WAVE header that CreateEmpty reserves and WriteHeader later
    /// overwrites in place.
    /// </summary>
    private const int HEADER_SIZE = 44;
 
    private const string FILENAME_PREFIX = "Audio";

	public delegate void OnSaved(bool succ, string path);
	public static event OnSaved onSaved;

 
    private static string GetFileName() {
        // ToFileTime gives the current time as a count of 100-nanosecond ticks, which puts a
        // timestamp into the generated name.
        return FILENAME_PREFIX + "_" + DateTime.Now.ToFileTime() + ".wav";
    }
 
    private static string GetFullPath(string fileName) {
        string fileComponent;

        // An empty name selects a generated one; any other name is appended to the directory as
        // given.
        if (fileName == string.Empty)
        	fileComponent = GetFileName ();
        else
        	fileComponent = fileName;

        string fullPath = string.Empty;

        // Both branches build the same path; the else branch only creates the directory first.
        if (Directory.Exists("/storage/sdcard0/Audio") == true )
        {
            fullPath = "/storage/sdcard0/Audio" + "/" + fileComponent;
        }
        else
        {
            Directory.CreateDirectory("/storage/sdcard0/Audio");
            fullPath = "/storage/sdcard0/Audio" + "/" + fileComponent;
        }

        return fullPath;
    }
 

    /// <summary>
    /// Returns true once the file has been written. If the stream throws an IO exception, the
    /// exception propagates and onSaved is not raised.
    /// </summary>
    public static bool Save(string filename, AudioClip clip) {
        var filepath = GetFullPath(filename);

        Debug.Log(filepath);
 
        // A threshold of 0 removes only samples that are exactly zero. A clip that is entirely
        // silent trims to null, and the untrimmed clip is saved instead.
        AudioClip trimmedClip = TrimSilence(clip, 0f);
        if (trimmedClip == null)
            trimmedClip = clip;

        // Also creates any subfolders that are part of a caller-supplied file name.
        Directory.CreateDirectory(Path.GetDirectoryName(filepath));

        // The using block closes the stream only after the header has been patched.
        using (var fileStream = CreateEmpty(filepath)) {
            ConvertAndWrite(fileStream, trimmedClip);
 
            WriteHeader(fileStream, trimmedClip);
        }

        if (onSaved != null)
            onSaved(true, filepath); //Overkill maybe; we're always returning "true" in the main Save() function. But hey, this should allow us to track down and handle IO errors, if they ever appear.

        return true;
    }
 
    /// <summary>
    /// A clip with no samples is returned unchanged. Otherwise its interleaved data is copied into
    /// a list and trimmed by the list overload, which builds a new clip.
    /// </summary>
    public static AudioClip TrimSilence(AudioClip clip, float min) {
        if (clip.samples < 1)
        return clip;

        var samples = new float[clip.samples * clip.channels];
 
        clip.GetData(samples, 0);
 
        return TrimSilence(new List<float>(samples), min, clip.channels, clip.frequency);
    }
 
    public static AudioClip TrimSilence(List<float> samples, float min, int channels, int hz) {
        return TrimSilence(samples, min, channels, hz, false, false);
    }
 
    /// <summary>
    /// Leading samples up to the first one louder than min are removed, then samples are cut from
    /// the end, scanning backwards. The list passed in is changed in place.
    /// </summary>
    public static AudioClip TrimSilence(List<float> samples, float min, int channels, int hz, bool _3D, bool stream) {
        int i;
 
        for (i=0; i<samples.Count; i++) {
            if (Mathf.Abs(samples[i]) > min) {
                break;
            }
        }
 
        if (i > 0)
        samples.RemoveRange(0, i);
 
        // The backward scan stops at index 0, so i never goes negative; when i ends at 0 the tail
        // is left unchanged.
        for (i=samples.Count-1; i>0; i--) {
            if (Mathf.Abs(samples[i]) > min) {
                break;
            }
        }
 
        if (i > 0)
        samples.RemoveRange(i, samples.Count - i);
 
        if (samples.Count > 0) {
            // The frame count is the sample count divided by channels, rounded up: 5 values in
            // stereo give 3 frames.
            var clip = AudioClip.Create("TempClip", (samples.Count + channels - 1) / channels, channels, hz, _3D, stream);
 
            clip.SetData(samples.ToArray(), 0);
 
            return clip;
        }
        else {
            // Null signals that nothing above min remained; Save relies on this to fall back to
            // the original clip.
            return null;
        }
    }
 
    /// <summary>
    /// Returns the stream positioned just after 44 zero bytes, so the sample data lands after the
    /// space WriteHeader fills in. FileMode.Create truncates any existing file with the same name.
    /// </summary>
    private static FileStream CreateEmpty(string filepath) {
        var fileStream = new FileStream(filepath, FileMode.Create);
 
        byte[] emptyByte = new byte[1];
 
        emptyByte[0] = 0;
 
        for(int i = 0; i < HEADER_SIZE; i++) //preparing the header
        {
            fileStream.WriteByte(emptyByte[0]);
        }
 
        return fileStream;
    }
 
    /// <summary>
    /// Each float sample is scaled by 32767 and truncated to a short, then stored as two bytes in
    /// BitConverter's byte order, keeping the interleaved order; 0.5 becomes 16383.
    /// </summary>
    private static void ConvertAndWrite(FileStream fileStream, AudioClip clip) {
        var samples = new float[clip.samples * clip.channels];
 
        clip.GetData(samples, 0);
 
        short[] intData = new short[samples.Length];

        var bytesData = new byte[samples.Length * 2];

        int rescaleFactor = 32767; 

        for (int i = 0; i<samples.Length; i++) {
            intData[i] = (short) (samples[i] * rescaleFactor);

            var byteArr = new byte[2];
            byteArr = BitConverter.GetBytes(intData[i]);
            byteArr.CopyTo(bytesData, i * 2);
        }
 
        fileStream.Write(bytesData, 0, bytesData.Length);
    }

 
    /// <summary>
    /// Overwrites the reserved header using the stream length as it stands after the data write.
    /// For one second of 44100 Hz stereo, the data is 176400 bytes, the file is 176444 bytes, and
    /// the RIFF size field is 176436.
    /// </summary>
    private static void WriteHeader(FileStream fileStream, AudioClip clip) {
        var hz = clip.frequency;
        var channels = clip.channels;
        var samples = clip.samples;
 
        fileStream.Seek(0, SeekOrigin.Begin);
 
        byte[] riff = Encoding.UTF8.GetBytes("RIFF");
        fileStream.Write(riff, 0, 4);
 
        byte[] chunkSize = BitConverter.GetBytes(fileStream.Length - 8);

        fileStream.Write(chunkSize, 0, 4);
 
        byte[] wave = Encoding.UTF8.GetBytes("WAVE");
        fileStream.Write(wave, 0, 4);
 
        byte[] fmt = Encoding.UTF8.GetBytes("fmt ");
        fileStream.Write(fmt, 0, 4);
 
        byte[] subChunk1 = BitConverter.GetBytes(16);
        fileStream.Write(subChunk1, 0, 4);
 
        UInt16 one = 1;
 
        byte[] audioFormat = BitConverter.GetBytes(one);
        fileStream.Write(audioFormat, 0, 2);
 
        // GetBytes of an int yields four bytes; only the first two are written into this 16-bit
        // field.
        byte[] numChannels = BitConverter.GetBytes(channels);
        fileStream.Write(numChannels, 0, 2);
 
        byte[] sampleRate = BitConverter.GetBytes(hz);
        fileStream.Write(sampleRate, 0, 4);
 
        byte[] byteRate = BitConverter.GetBytes(hz*channels*2); // sampleRate * bytesPerSample*number of channels, here 44100*2*2
        fileStream.Write(byteRate, 0, 4);
 
        UInt16 blockAlign = (ushort) (channels * 2);
        fileStream.Write(BitConverter.GetBytes(blockAlign), 0, 2);
 
        UInt16 bps = 16;
        byte[] bitsPerSample = BitConverter.GetBytes(bps);
        fileStream.Write(bitsPerSample, 0, 2);
 
        byte[] datastring = Encoding.UTF8.GetBytes("data");
        fileStream.Write(datastring, 0, 4);
 
        // The data size is frames times channels times two bytes, which matches what
        // ConvertAndWrite produced from the same clip.
        byte[] subChunk2 = BitConverter.GetBytes(samples * channels * 2);
        fileStream.Write(subChunk2, 0, 4);
    }
}
