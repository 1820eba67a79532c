// Stand-in for Unity.IO.Compression (the Deflate port shipped for Unity): DeflateStream hands
// on to System.IO.Compression; DeflateInput and OutputBuffer are the input window and the
// LSB-first bit writer that the game's CopyEncoder writes stored Deflate blocks with.
using System;
using System.IO;

namespace Unity.IO.Compression
{
    public enum CompressionMode
    {
        Decompress,
        Compress
    }

    public class DeflateStream : System.IO.Compression.DeflateStream
    {
        public DeflateStream(Stream stream, CompressionMode mode)
            : base(stream, mode == CompressionMode.Compress
                ? System.IO.Compression.CompressionMode.Compress
                : System.IO.Compression.CompressionMode.Decompress)
        {
        }
    }

    public class DeflateInput
    {
        public byte[] Buffer { get; set; }
        public int StartIndex { get; set; }
        public int Count { get; set; }

        public void ConsumeBytes(int n)
        {
            StartIndex += n;
            Count -= n;
        }
    }

    public class OutputBuffer
    {
        private readonly byte[] _buffer;
        private int _pos;
        private ulong _bits;
        private int _bit_count;

        public OutputBuffer(byte[] buffer)
        {
            _buffer = buffer;
        }

        public int BytesWritten
        {
            get { return _pos; }
        }

        public int FreeBytes
        {
            get { return _buffer.Length - _pos; }
        }

        // Bits waiting for a whole byte (0..7).
        public int BitsInBuffer
        {
            get { return _bit_count; }
        }

        // Adds the low n bits, least significant first, as Deflate packs them.
        public void WriteBits(int n, uint bits)
        {
            ulong mask = n >= 32 ? uint.MaxValue : (1u << n) - 1u;
            _bits |= (bits & mask) << _bit_count;
            _bit_count += n;
            while (_bit_count >= 8)
            {
                _buffer[_pos++] = (byte)_bits;
                _bits >>= 8;
                _bit_count -= 8;
            }
        }

        // Pads the waiting bits with zeros up to a byte boundary.
        public void FlushBits()
        {
            if (_bit_count > 0)
            {
                WriteBits(8 - _bit_count, 0);
            }
        }

        // Little-endian (the same as 16 bits LSB-first when on a byte boundary).
        public void WriteUInt16(ushort value)
        {
            WriteBits(16, value);
        }

        public void WriteBytes(byte[] source, int offset, int count)
        {
            if (_bit_count == 0)
            {
                Array.Copy(source, offset, _buffer, _pos, count);
                _pos += count;
                return;
            }
            for (int i = 0; i < count; i++)
            {
                WriteBits(8, source[offset + i]);
            }
        }
    }
}
