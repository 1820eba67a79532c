/*
 * Writes one stored (uncompressed) deflate block into an output buffer. GetBlock writes the 3-bit
 * block header with the final flag, pads to a byte boundary, writes the length and its ones'
 * complement, then copies that many input bytes. The length is capped by the input size, by the
 * free output space and by 65536 minus PaddingSize. Null input yields an empty block.
 */
using System;

namespace Unity.IO.Compression
{
    // copy encoder for Deflate
    internal class CopyEncoder
    {
        public CopyEncoder()
        {
        }

        public void GetBlock(DeflateInput input, OutputBuffer output, bool isFinal)
        {
            int count = 0;

            if (input != null)
            {
                count = Math.Min(input.Count, output.FreeBytes - PaddingSize - output.BitsInBuffer);

                if (count > MaxUncompressedBlockSize - PaddingSize)
                {
                    count = MaxUncompressedBlockSize - PaddingSize;
                }
            }

            if (isFinal)
                output.WriteBits(3, 1);
            else
                output.WriteBits(3, 0);

            output.FlushBits();

            WriteLenNLen((UInt16)count, output);

            if (input != null && count > 0)
            {
                output.WriteBytes(input.Buffer, input.StartIndex, count);
                input.ConsumeBytes(count);
            }
        }
        private void WriteLenNLen(UInt16 len, OutputBuffer output)
        {
            output.WriteUInt16(len);
            UInt16 onesLen = (UInt16)~len;
            output.WriteUInt16(onesLen);
        }
        private const int PaddingSize = 5;
        private const int MaxUncompressedBlockSize = 65536;
    }
}
