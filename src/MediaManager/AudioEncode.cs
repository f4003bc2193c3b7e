/*
 * Wraps one native audio encode session run through PmmkKernel. Open stores the renderer, template
 * and input format, then obtains a handle and the input buffer size from the native call. Close,
 * EncodeBlock and MetaData pass that handle back, so they act on whatever session Open last
 * created.
 */
using System;
using static Sony.MediaSoftware.Audio.Wave;
using System.Runtime.InteropServices;
using MediaManager.Interfaces;

namespace MediaManager
{
    internal class AudioEncode
    {
        /// <summary>
        /// Filled by Open through an out parameter and otherwise zero unless a subclass sets it
        /// through EncodeHandle.
        /// </summary>
        private UInt64 m_encodeHandle;
        /// <summary>
        /// Reported by AudioEncodeOpen; nothing here checks block sizes against it.
        /// </summary>
        private UInt32 m_inputBufferSize;
        private Guid m_guidRenderer;
        private Guid m_guidTemplate;
        private WaveFormat m_inputWaveFormat;

        protected UInt64 EncodeHandle
        {
            get { return m_encodeHandle; }
            set { m_encodeHandle = value; }
        }

        public UInt32 InputBufferSize
        {
            get { return m_inputBufferSize; }
        }

        public Guid GuidRenderer
        {
            get { return m_guidRenderer; }
        }

        public Guid GuidTemplate
        {
            get { return m_guidTemplate; }
        }

        public WaveFormat InputWaveFormat
        {
            get { return m_inputWaveFormat; }
        }

        public Int32 Open(string filename, Guid guidRenderer, Guid guidTemplate,
           WaveFormat inputWaveFormat)
        {
            // Stored before the native call, so the getters return these values even when the open
            // fails.
            m_guidRenderer = guidRenderer;
            m_guidTemplate = guidTemplate;
            m_inputWaveFormat = inputWaveFormat;

            Int32 hr = PmmkKernel.AudioEncodeOpen(filename, m_guidRenderer, m_guidTemplate, m_inputWaveFormat,
               out m_encodeHandle, out m_inputBufferSize);
            
            return hr;
       }


        public Int32 Close()
        {
            return PmmkKernel.AudioEncodeClose(m_encodeHandle);
        }

        public UInt32 EncodeBlock(ref Byte[] inputBuffer, UInt32 bytesInput, ref UInt32 bytesConsumed)
        {
            // bytesConsumed is written by the native call; the result code is passed through
            // unchanged.
            return PmmkKernel.AudioEncodeBlock(m_encodeHandle, inputBuffer, bytesInput, ref bytesConsumed);
        }

        public int MetaData(MetadataItem[] metadata)
        {
            // The count comes from metadata.Length, so a null array throws before the native call.
            int hr = PmmkKernel.AudioEncodeMetadata(m_encodeHandle, metadata, metadata.Length);
           return hr;
        }

    }
}
