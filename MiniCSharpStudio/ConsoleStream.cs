/*
 * Passes bytes between threads through one shared buffer. Write appends to the buffer, and Read
 * takes unread bytes, blocking while none are left until data arrives or EndStream is called.
 * operationSem guards all buffer state, and sem wakes a reader that found the buffer empty. The
 * design supports one waiting reader at a time, and seeking or length queries throw.
 */
using System;
using System.IO;
using System.Threading;

namespace MiniCSharpStudio
{
    public class ConsoleStream : Stream
    {
        private Stream backStream;
        /// <summary>
        /// Index of the next byte to read, so the unread bytes run from here up to length.
        /// </summary>
        private long lastreadPosition;

        /// <summary>
        /// Starts with no permits and allows at most one, so each release wakes one blocked reader.
        /// </summary>
        private Semaphore sem = new Semaphore(0, 1);
        /// <summary>
        /// Used as a mutex around buffer, length, lastreadPosition, readWaiting and ended.
        /// </summary>
        private Semaphore operationSem = new Semaphore(1, 1);
        /// <summary>
        /// Starts at 100 bytes and is compacted or replaced by Write when the data would not fit.
        /// </summary>
        private byte[] buffer;
        private long length;
        private string name;
        private bool readWaiting;
        private bool ended;
        private object o = new object();

        public ConsoleStream(string name)
        {
            this.name = name;
            this.buffer = new byte[100];
            backStream = new MemoryStream();
        }


        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override void Flush()
        {
        }

        public override long Length
        {
            get { throw new InvalidOperationException("Cannot seek on this stream."); }
        }

        public override long Position
        {
            get
            {
                throw new InvalidOperationException("Cannot seek on this stream.");
            }
            set
            {
                throw new InvalidOperationException("Cannot seek on this stream.");
            }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new InvalidOperationException("Cannot seek on this stream.");
        }

        public override void SetLength(long value)
        {
            throw new InvalidOperationException("Cannot seek on this stream.");
        }

        /// <summary>
        /// Returns at most count bytes and may return fewer. A return of 0 means the stream has
        /// ended with nothing unread.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            this.operationSem.WaitOne();
            if (this.length == this.lastreadPosition && !this.ended)
            {
                // Setting readWaiting tells Write and EndStream to release sem. The guard is given
                // up before waiting so that the writer can get in.
                this.readWaiting = true;
                this.operationSem.Release();

                sem.WaitOne();
                this.readWaiting = false;


                // The reader takes the guard again before reading the length the writer updated.
                this.operationSem.WaitOne();
            }
            // For example, with length 10, lastreadPosition 4 and count 100, the reader copies 6
            // bytes and advances to 10.
            int available = (int)Math.Min(count, this.length-lastreadPosition);
            Array.Copy(this.buffer, this.lastreadPosition, buffer, offset, available);
            this.lastreadPosition += available;
            this.operationSem.Release();
            return available;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            this.operationSem.WaitOne();
            bool wasAtTheEndPosition = this.length == this.lastreadPosition;
            // When the new bytes would not fit after length, unread bytes are moved to the start
            // of the buffer. Already-read bytes are dropped.
            if (length + count > this.buffer.Length)
            {
                long unreadData = this.length - this.lastreadPosition;
                byte[] newBuffer = this.buffer;
                // For example, with a 100-byte buffer, 40 unread bytes and count 30, 70 exceeds
                // 50, so a buffer of max(100,70)*3/2 = 150 bytes is allocated. With 10 unread and
                // count 30, 40 does not exceed 50, so the data is compacted within the same array.
                if (unreadData + count > this.buffer.Length / 2)
                {
                    newBuffer = new byte[Math.Max(this.buffer.Length, unreadData + count)*3 / 2];
                }
                Array.Copy(this.buffer, this.lastreadPosition, newBuffer, 0, unreadData);

                this.buffer = newBuffer;
                this.lastreadPosition = 0;
                this.length = unreadData;

            }
            Array.Copy(buffer, offset, this.buffer, this.length, count);
            this.length += count;
            
            // The writer wakes the reader only when the buffer was empty and new bytes arrived. A
            // second write before the reader resumes sees unread data and does not release, which
            // keeps sem within its maximum of one.
            if (readWaiting)
                if (wasAtTheEndPosition && count>0)
                    sem.Release();
            this.operationSem.Release();
        }

        /// <summary>
        /// Wakes a waiting reader without adding data, so its Read returns 0; a later Read that
        /// finds no unread data returns 0 without waiting.
        /// </summary>
        public void EndStream()
        {
            // ended stays set, so once the unread bytes are used up, every later Read returns 0 at
            // once.
            this.operationSem.WaitOne();
            this.ended = true;
            bool wasAtTheEndPosition = this.length == this.lastreadPosition;
            // A waiting reader is released only if no write has already woken it, which is the
            // case when no unread bytes are pending.
            if (readWaiting)
                if (wasAtTheEndPosition)
                    sem.Release();
            this.operationSem.Release();
        }
    }
}
