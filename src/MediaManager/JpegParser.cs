using System.Collections.Generic;
using System.IO;

namespace MediaManager
{
    public class JpegParser
    {
        internal enum EJpegMarkerType
        {
            Unknown = 0,                          // may be any prefixed bytes
            SOF0 = 0xC0,                          // Baseline DCT (Huffman)
            SOF1 = 0xC1,                          // Extended sequential DCT (Huffman)
            SOF2 = 0xC2,                          // Progressive DCT (Huffman)
            SOF3 = 0xC3,                          // Lossless (sequential) (Huffman)
            SOF5 = 0xC5,                          // Differential Sequential DCT (Huffman).
            SOF6 = 0xC6,                          // Differential Progressive DCT (Huffman)
            SOF7 = 0xC7,                          // Differential Lossless (Sequential) (Huffman)
            SOF9 = 0xC9,                          // Extended Sequential DCT (Arithmetic)
            SOF10 = 0xCA,                         // Progressive DCT (Arithmetic)
            SOF11 = 0xCB,                         // Lossless (sequential) (Arithmetic)
            SOF13 = 0xCD,                         // Differential Sequential DCT (Arithmetic)
            SOF14 = 0xCE,                         // Differential Progressive DCT (Arithmetic)
            SOF15 = 0xCF,                         // Differential Lossless (Sequential) (Arithmetic)
            SOI = 0xD8,                           // Start of image, will be prefixed by FF
            EOI = 0xD9,                           // End of Image
            SOS = 0xDA,                           // Start of Scan
            APP0 = 0xE0,                          // App0 JFIF and JPGX segments
            APP12 = 0xEC,                         // App12 for file extraction method
            M_COM = 0xFE,                         // Comment marker
        }

        internal class JpegStream
        {
            private FileStream m_fs;
            public JpegStream(FileStream fs)
            {
                m_fs = fs;
            }
            internal EJpegMarkerType FirstMarker()
            {
                // A JPEG must start with the bytes FF D8; the first byte must be FF or the file
                // counts as not JPEG.
                int c = m_fs.ReadByte();
                if (c == 0xff)
                {
                    c = m_fs.ReadByte();
                    return (EJpegMarkerType)c;
                }
                else
                {
                    return EJpegMarkerType.Unknown;
                }
            }
            internal EJpegMarkerType NextMarker()
            {
                int c; // next Jpeg Structure
                int non_marker_bytes = 0;
                c = m_fs.ReadByte();
                // Entropy-coded or stray bytes are skipped up to the next FF; a negative value
                // means end of file.
                while ( c != 0xFF && c >= 0 )
                {
                    non_marker_bytes++;
                    c = m_fs.ReadByte();
                }
                do
                {
                    c = m_fs.ReadByte();
                } while (c == 0xFF); // prefixed with filler FF's, ignore
                if (c < 0)
                { // end of file reached
                    // Running out of data is reported as EOI, so callers stop cleanly.
                    return EJpegMarkerType.EOI;
                }
                return (EJpegMarkerType)c;
            }

            public void SkipVariableLengthData()
            {
                int sizeHigh = m_fs.ReadByte();
                int sizeLow = m_fs.ReadByte();
                // The length is big-endian; bytes 00 10 give 16, and 14 bytes are skipped after the
                // two length bytes.
                int uSize = (sizeHigh << 8) + sizeLow; // length includes 2 bytes size taken
                // A length below 2 skips nothing.
                if (uSize >= 2)
                {
                    uSize -= 2;
                    for (; uSize > 0; uSize--)
                    {
                        m_fs.ReadByte();
                    }
                }
            }
        }

        /// <summary>
        /// Only SOFn markers are mapped, so any other marker yields Unknown and its segment is
        /// skipped.
        /// </summary>
        static private Dictionary<EJpegMarkerType, EJpegProcessType> m_processMarkers;

        static JpegParser()
        {
            m_processMarkers = new Dictionary<EJpegMarkerType, EJpegProcessType>();
            m_processMarkers.Add(EJpegMarkerType.SOF0, EJpegProcessType.BaselineDCT);
            m_processMarkers.Add(EJpegMarkerType.SOF1, EJpegProcessType.ExtendedSequentialDCT);
            m_processMarkers.Add(EJpegMarkerType.SOF2, EJpegProcessType.ProgressiveDCT);
            m_processMarkers.Add(EJpegMarkerType.SOF3, EJpegProcessType.LosslessSequential);
            m_processMarkers.Add(EJpegMarkerType.SOF5, EJpegProcessType.DifferentialSequentialDCT);
            m_processMarkers.Add(EJpegMarkerType.SOF6, EJpegProcessType.DifferentialProgressiveDCT);
            m_processMarkers.Add(EJpegMarkerType.SOF7, EJpegProcessType.DifferentialLosslessSequential);
            m_processMarkers.Add(EJpegMarkerType.SOF9, EJpegProcessType.ExtendedSequentialArithmetic);
            m_processMarkers.Add(EJpegMarkerType.SOF10, EJpegProcessType.ProgressiveDCTArithmetic);
            m_processMarkers.Add(EJpegMarkerType.SOF11, EJpegProcessType.LosslessSequentialArithmetic);
            m_processMarkers.Add(EJpegMarkerType.SOF13, EJpegProcessType.DifferentialSequentialDCDArithmetic);
            m_processMarkers.Add(EJpegMarkerType.SOF14, EJpegProcessType.DifferentialProgressiveDCTArithmetic);
            m_processMarkers.Add(EJpegMarkerType.SOF15, EJpegProcessType.DifferentialLosslessSequentialArithmetic);
        }
        private static EJpegProcessType TranslateMarkerToProcessType(EJpegMarkerType marker)
        {
            if (m_processMarkers.ContainsKey(marker))
            {
                return m_processMarkers[marker];
            }
            return EJpegProcessType.Unknown;
        }

        public static EJpegProcessType GetProcessType(string filePath)
        {
            EJpegProcessType processType = EJpegProcessType.Unknown;
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                JpegStream jpegStream = new JpegStream(fileStream);
                if (EJpegMarkerType.SOI == jpegStream.FirstMarker()) // Start Of Image
                {
                    EJpegMarkerType marker = EJpegMarkerType.Unknown;
                    do
                    {
                        marker = jpegStream.NextMarker();
                        // The frame header must come before the scan, so reaching SOS or EOI
                        // without an SOFn marker leaves the result Unknown.
                        if (marker == EJpegMarkerType.SOS || marker == EJpegMarkerType.EOI) // Start Of Scan or End Of Image
                        {
                            break;
                        }
                        // The first SOFn marker decides the result; its segment is not read
                        // further.
                        processType = TranslateMarkerToProcessType(marker);
                        if (processType != EJpegProcessType.Unknown)
                        { // found a known marker
                            break; // done
                        }
                        jpegStream.SkipVariableLengthData();
                    } while (marker != EJpegMarkerType.EOI);
                }
                else
                {   // not a jpeg
                    return EJpegProcessType.NotJpeg;
                }
                return processType;
            }
        }
    }
}
