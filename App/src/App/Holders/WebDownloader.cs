/*
 * Sends HTTP GET and POST requests through HttpWebRequest, either on the calling thread or on a
 * new worker thread, and reports outcomes through events. Every request method builds its request
 * with CreateGetRequest or CreatePostRequest, which resolve the URL against BaseAddress and apply
 * the shared user agent, headers and timeout. The response body is then dropped, buffered in
 * memory, or copied into a caller's stream by CopyResponse. CopyResponse reads in BufferSize
 * chunks, waits on the pause gate between chunks, raises ProgressChanged after each write and
 * stops early once the cancel flag is set. Exceptions are caught and returned inside FetchResult
 * instead of thrown, and the Async variants pass that result to Completed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace App.Holders
{
    class WebDownloader
    {
        /// <summary>
        /// When non-null, the url passed to a request method is resolved against this value. When
        /// null, new Uri(url) requires the url to be absolute, and the resulting UriFormatException
        /// comes back as an error result.
        /// </summary>
        private string baseAddress = null;
        /// <summary>
        /// CopyResponse reads this flag before each Read and again after each pause wait. SetState
        /// is the only writer in this class.
        /// </summary>
        private bool cancelRequested = false;

        /// <summary>
        /// Starts as the static default, but the constructor body runs after this initializer and
        /// replaces it.
        /// </summary>
        private string userAgent = defaultUserAgent;
        private Dictionary<string, string> headers = new Dictionary<string, string>();
        /// <summary>
        /// The request builders convert this to whole milliseconds and use it for both Timeout and
        /// ReadWriteTimeout. A span beyond the int range makes Convert.ToInt32 throw
        /// OverflowException, which the request methods catch and return as a failed result.
        /// </summary>
        private TimeSpan timeout = TimeSpan.FromSeconds(ConstantPool.GetDouble(632));
        /// <summary>
        /// Used both as the initial MemoryStream capacity and as the chunk size for every Read in
        /// CopyResponse. A zero size makes Read return 0 at once, so no body bytes are copied.
        /// </summary>
        private int bufferSize = ConstantPool.GetInt(640);
        /// <summary>
        /// CopyResponse calls WaitIfOpen on this gate before its first progress report and after
        /// every successful read. IsPaused, Pause, Resume and SetState all assign its IsOpen.
        /// </summary>
        private OpenGate pauseGate = new OpenGate();

        /// <summary>
        /// Replaces the empty header dictionary from the field initializer with the one built by
        /// HeaderConfig, so only those headers are sent until Headers is changed.
        /// </summary>
        public WebDownloader() {
            UserAgent = UserAgentBuilder.Build();
            Headers = new HeaderConfig(StringLookup.Get(1805)).Headers;
        }

        static private string defaultUserAgent = "";

        /// <summary>
        /// Opens a blocking TCP connection to a primary host and port. If that constructor throws
        /// for any reason, it tries a fallback host. The returned flag comes from a pooled constant
        /// chosen by which attempt succeeded, or by both failing. Proxy settings play no part here.
        /// </summary>
        public static bool HasInternetConnection {
            get {
                try  {
                    TcpClient client = new TcpClient(StringLookup.Get(1635), ConstantPool.GetInt(320));
                    client.Close();
                    return ConstantPool.GetInt(324) != 0;
                } catch  {
                    string fallbackHost = StringLookup.Get(1664);

                    try  {
                        TcpClient client = new TcpClient(fallbackHost, ConstantPool.GetInt(328));
                        client.Close();
                        return ConstantPool.GetInt(332) != 0;
                    } catch  {
                        return ConstantPool.GetInt(336) != 0;
                    }
                }
            }
        }

        /// <summary>
        /// Static, so it is shared by all instances. A new value reaches later instances only
        /// through the userAgent field initializer, which their constructor then overwrites.
        /// </summary>
        public static string DefaultUserAgent {
            get {
                return WebDownloader.defaultUserAgent;
            }
            set {
                WebDownloader.defaultUserAgent = value;
            }
        }

        public string BaseAddress {
            get {
                return baseAddress;
            }
            set {
                baseAddress = value;
            }
        }

        public string UserAgent {
            get {
                return userAgent;
            }
            set {
                userAgent = value;
            }
        }

        /// <summary>
        /// The dictionary is held by reference and enumerated on every request, so entries added
        /// after construction are sent on later requests.
        /// </summary>
        public Dictionary<string, string> Headers {
            get {
                return headers;
            }
            set {
                headers = value;
            }
        }

        public TimeSpan Timeout {
            get {
                return timeout;
            }
            set {
                timeout = value;
            }
        }

        public int BufferSize {
            get {
                return bufferSize;
            }
            set {
                bufferSize = value;
            }
        }

        /// <summary>
        /// Reads and writes pauseGate.IsOpen directly, without inverting it.
        /// </summary>
        public bool IsPaused {
            get {
                return pauseGate.IsOpen;
            }
            set {
                pauseGate.IsOpen = value;
            }
        }

        /// <summary>
        /// Takes effect only at the next WaitIfOpen in CopyResponse, which sits between chunks, so
        /// a Read already blocking is not interrupted.
        /// </summary>
        public void Pause() {
            pauseGate.IsOpen = ConstantPool.GetInt(340) != 0;
        }

        public void Resume() {
            pauseGate.IsOpen = ConstantPool.GetInt(344) != 0;
        }

        public bool IsCancelRequested {
            get {
                return cancelRequested;
            }
        }

        /// <summary>
        /// Sets the cancel flag and the gate in one call. A running CopyResponse sees the change at
        /// its next check, either before the next Read or after the current pause wait.
        /// </summary>
        public void SetState() {
            cancelRequested = ConstantPool.GetInt(348) != 0;
            pauseGate.IsOpen = ConstantPool.GetInt(352) != 0;
        }

        private HttpWebRequest CreateGetRequest(string url) {
            ServicePointManager.Expect100Continue = ConstantPool.GetInt(356) != 0;
            Uri address;

            if (baseAddress != null) {
                address = new Uri(new Uri(baseAddress), url);
            } else {
                address = new Uri(url);
            }

            HttpWebRequest request = (HttpWebRequest) WebRequest.Create(address);
            request.Proxy = WebRequest.DefaultWebProxy;
            request.Credentials = CredentialCache.DefaultCredentials;
            request.UserAgent = userAgent;
            request.Method = StringLookup.Get(1687);

            // Headers.Add throws ArgumentException for restricted headers such as User-Agent or
            // Content-Type. The caller's catch turns that into a failed result, and the request is
            // not sent.
            foreach (KeyValuePair<string, string> header in Headers) {
                request.Headers.Add(header.Key, header.Value);
            }

            int timeoutMilliseconds = Convert.ToInt32(timeout.TotalMilliseconds);
            request.Timeout = timeoutMilliseconds;
            request.ReadWriteTimeout = timeoutMilliseconds;
            return request;
        }

        /// <summary>
        /// Unlike the GET builder, this one transmits the body before returning, so the request is
        /// already in flight when GetResponse is called. A null body throws at body.Length, and the
        /// calling method catches it.
        /// </summary>
        private HttpWebRequest CreatePostRequest(string url, byte[] body) {
            ServicePointManager.Expect100Continue = ConstantPool.GetInt(360) != 0;
            Uri address;

            if (baseAddress != null) {
                address = new Uri(new Uri(baseAddress), url);
            } else {
                address = new Uri(url);
            }

            HttpWebRequest request = (HttpWebRequest) WebRequest.Create(address);
            request.Proxy = WebRequest.DefaultWebProxy;
            request.Credentials = CredentialCache.DefaultCredentials;
            request.UserAgent = UserAgent;
            request.Method = StringLookup.Get(1694);

            int timeoutMilliseconds = Convert.ToInt32(timeout.TotalMilliseconds);
            request.Timeout = timeoutMilliseconds;
            request.ReadWriteTimeout = timeoutMilliseconds;
            request.ContentType = StringLookup.Get(1703);
            request.ContentLength = body.Length;

            foreach (KeyValuePair<string, string> header in Headers) {
                request.Headers.Add(header.Key, header.Value);
            }

            // GetRequestStream fixes the headers, so ContentLength, ContentType and the custom
            // headers must all be set before this line. Disposing the stream finishes the upload.
            // The Write offset comes from a pooled constant while the count is always body.Length.
            using (Stream destination = request.GetRequestStream()) {
                destination.Write(body, ConstantPool.GetInt(364), body.Length);
            }
            return request;
        }

        /// <summary>
        /// Buffers the whole response before returning, so memory use grows with the body size. If
        /// CopyResponse cancels, it closes the MemoryStream, the Seek then throws
        /// ObjectDisposedException, and the caller returns that as an error.
        /// </summary>
        private Stream ReadToMemory(HttpWebResponse response) {
            MemoryStream memory = new MemoryStream(bufferSize);
            CopyResponse(response, memory);
            memory.Seek(ConstantPool.GetInt(368), SeekOrigin.Begin);
            return memory;
        }

        /// <summary>
        /// totalBytes is -1 when the server sends no Content-Length, and progress reports carry
        /// that value unchanged. The nested finally blocks close the input stream and then the
        /// response, even when an exception propagates to the caller. Cancellation does not throw,
        /// so callers still build their success result.
        /// </summary>
        private void CopyResponse(HttpWebResponse response, Stream destination) {
            long totalBytes = response.ContentLength;

            try  {
                Stream input = response.GetResponseStream();

                try  {
                    byte[] buffer = new byte[bufferSize];
                    int bytesRead = ConstantPool.GetInt(376);
                    long bytesDone = ConstantPool.GetInt(380);
                    // A gate that blocks here stops the transfer before any body byte is read.
                    pauseGate.WaitIfOpen();
                    OnProgressChanged(bytesDone, totalBytes);

                    // Cancellation is checked before each Read, so a blocking Read still finishes
                    // first. If every Read fills a 4096-byte buffer, a 10000-byte body needs three
                    // reads of 4096, 4096 and 1808 bytes, and the running count grows by those
                    // amounts.
                    while (!cancelRequested && (bytesRead = input.Read(buffer, ConstantPool.GetInt(388), buffer.Length)) > ConstantPool.GetInt(392)) {
                        pauseGate.WaitIfOpen();

                        // Checked again because cancellation may arrive during the pause wait. The
                        // chunk just read is then discarded instead of written.
                        if (!cancelRequested) {
                            destination.Write(buffer, ConstantPool.GetInt(384), bytesRead);
                            bytesDone += bytesRead;
                            OnProgressChanged(bytesDone, totalBytes);
                        }
                    }

                    // The destination is closed even when the caller supplied it. Cancelled fires
                    // only after that close.
                    if (cancelRequested) {
                        destination.Close();
                        OnCancelled();
                    }
                } finally {
                    input.Close();
                }
            } finally {
                response.Close();
            }
        }

        /// <summary>
        /// With runAsync true, each call starts its own Thread, and Completed is raised on that
        /// worker thread, so UI handlers must marshal back themselves. With runAsync false,
        /// Completed is raised on the caller's thread before this method returns. The other Async
        /// methods follow the same pattern.
        /// </summary>
        public void DownloadAsync(string url, bool runAsync = true) {
            if (runAsync) {
                ThreadStart start = delegate() {
                    OnCompleted(Download(url));
                };

                Thread worker = new Thread(start);
                worker.IsBackground = ConstantPool.GetInt(396) != 0;
                worker.Start();
            } else {
                OnCompleted(Download(url));
            }
        }

        /// <summary>
        /// Closes the response without reading its body. A non-success HTTP status makes
        /// GetResponse throw WebException, which is returned as the result's error.
        /// </summary>
        public FetchResult Download(string url) {
            try  {
                HttpWebRequest request = CreateGetRequest(url);
                request.GetResponse().Close();
                return new FetchResult(null, ConstantPool.GetInt(400) != 0);
            } catch (Exception error) {
                return new FetchResult(null, error);
            }
        }

        public void FetchAsync(string url, bool runAsync = true) {
            if (runAsync) {
                ThreadStart start = delegate() {
                    OnCompleted(Fetch(url));
                };

                Thread worker = new Thread(start);
                worker.IsBackground = ConstantPool.GetInt(404) != 0;
                worker.Start();
            } else {
                OnCompleted(Fetch(url));
            }
        }

        /// <summary>
        /// The returned MemoryStream holds the entire body, and the caller becomes responsible for
        /// it.
        /// </summary>
        public FetchResult Fetch(string url) {
            try  {
                HttpWebRequest request = CreateGetRequest(url);
                HttpWebResponse response = (HttpWebResponse) request.GetResponse();
                Stream memory = ReadToMemory(response);
                return new FetchResult(memory, ConstantPool.GetInt(408) != 0);
            } catch (Exception error) {
                return new FetchResult(null, error);
            }
        }

        public void FetchAsync(string url, Stream destination, bool runAsync = true) {
            if (runAsync) {
                ThreadStart start = delegate() {
                    OnCompleted(Fetch(url, destination));
                };

                Thread worker = new Thread(start);
                worker.IsBackground = ConstantPool.GetInt(412) != 0;
                worker.Start();
            } else {
                OnCompleted(Fetch(url, destination));
            }
        }

        /// <summary>
        /// Writes at the destination's current position without rewinding it. The same stream is
        /// returned on both success and failure, so it may hold partial data after an error, or be
        /// closed after a cancel.
        /// </summary>
        public FetchResult Fetch(string url, Stream destination) {
            try  {
                HttpWebRequest request = CreateGetRequest(url);
                HttpWebResponse response = (HttpWebResponse) request.GetResponse();
                CopyResponse(response, destination);
                return new FetchResult(destination, ConstantPool.GetInt(416) != 0);
            } catch (Exception error) {
                return new FetchResult(destination, error);
            }
        }

        public void PostAsync(string url, byte[] body, bool runAsync = true) {
            if (runAsync) {
                ThreadStart start = delegate() {
                    OnCompleted(Post(url, body));
                };

                Thread worker = new Thread(start);
                worker.IsBackground = ConstantPool.GetInt(420) != 0;
                worker.Start();
            } else {
                OnCompleted(Post(url, body));
            }
        }

        /// <summary>
        /// The upload happens inside CreatePostRequest, and the response body is discarded.
        /// </summary>
        public FetchResult Post(string url, byte[] body) {
            try  {
                HttpWebRequest request = CreatePostRequest(url, body);
                request.GetResponse().Close();
                return new FetchResult(null, ConstantPool.GetInt(424) != 0);
            } catch (Exception error) {
                return new FetchResult(null, error);
            }
        }

        public void FetchBytesAsync(string url, byte[] body, bool runAsync = true) {
            if (runAsync) {
                ThreadStart start = delegate() {
                    OnCompleted(FetchBytes(url, body));
                };

                Thread worker = new Thread(start);
                worker.IsBackground = ConstantPool.GetInt(428) != 0;
                worker.Start();
            } else {
                OnCompleted(FetchBytes(url, body));
            }
        }

        /// <summary>
        /// Same upload as Post, but the response body is buffered in memory through ReadToMemory.
        /// </summary>
        public FetchResult FetchBytes(string url, byte[] body) {
            try  {
                HttpWebRequest request = CreatePostRequest(url, body);
                HttpWebResponse response = (HttpWebResponse) request.GetResponse();
                Stream memory = ReadToMemory(response);
                return new FetchResult(memory, ConstantPool.GetInt(432) != 0);
            } catch (Exception error) {
                return new FetchResult(null, error);
            }
        }

        public void PostToAsync(string url, byte[] body, Stream destination, bool runAsync = true) {
            if (runAsync) {
                ThreadStart start = delegate() {
                    OnCompleted(PostTo(url, body, destination));
                };

                Thread worker = new Thread(start);
                worker.IsBackground = ConstantPool.GetInt(436) != 0;
                worker.Start();
            } else {
                OnCompleted(PostTo(url, body, destination));
            }
        }

        /// <summary>
        /// Same as Fetch(url, destination) but for POST, so the destination's position,
        /// partial-data and close behaviour are identical.
        /// </summary>
        public FetchResult PostTo(string url, byte[] body, Stream destination) {
            try  {
                HttpWebRequest request = CreatePostRequest(url, body);
                HttpWebResponse response = (HttpWebResponse) request.GetResponse();
                CopyResponse(response, destination);
                return new FetchResult(destination, ConstantPool.GetInt(440) != 0);
            } catch (Exception error) {
                return new FetchResult(destination, error);
            }
        }

        /// <summary>
        /// Multibyte UTF-8 sequences are encoded byte by byte. The ASCII decode works because the
        /// encoder output consists of those input bytes together with single-byte replacements and
        /// two hex digits.
        /// </summary>
        public static string UrlEncode(string text) {
            if (text == null) {
                return null;
            }

            byte[] bytes = Encoding.UTF8.GetBytes(text);
            return Encoding.ASCII.GetString(UrlEncodeBytes(bytes, ConstantPool.GetInt(444), bytes.Length, ConstantPool.GetInt(448) != 0));
        }

        public static string UrlEncode(byte[] bytes) {
            if (bytes == null) {
                return null;
            }

            return Encoding.ASCII.GetString(UrlEncodeBytes(bytes, ConstantPool.GetInt(452), bytes.Length, ConstantPool.GetInt(456) != 0));
        }

        /// <summary>
        /// EncodeBytes may return the input array itself. The flag then forces a Clone, comparing
        /// by reference, so the caller's array and the result never alias.
        /// </summary>
        private static byte[] UrlEncodeBytes(byte[] bytes, int offset, int count, bool alwaysCreateNewReturnValue) {
            byte[] encoded = EncodeBytes(bytes, offset, count);

            if (alwaysCreateNewReturnValue && encoded != null && encoded == bytes) {
                return (byte[]) encoded.Clone();
            }

            return encoded;
        }

        /// <summary>
        /// Makes two passes: the first counts bytes needing change so the second can allocate an
        /// exact-size array. Each byte counted in unsafeCount takes three output bytes, while bytes
        /// counted in spaceCount are replaced one for one.
        /// </summary>
        private static byte[] EncodeBytes(byte[] bytes, int offset, int count) {
            int spaceCount = ConstantPool.GetInt(460);
            int unsafeCount = ConstantPool.GetInt(464);

            for (int index = ConstantPool.GetInt(468); index < count; index += ConstantPool.GetInt(484)) {
                char current = (char) bytes[offset + index];

                if (current == ConstantPool.GetInt(472)) {
                    spaceCount += ConstantPool.GetInt(476);
                } else if (!IsUrlSafeChar(current)) {
                    unsafeCount += ConstantPool.GetInt(480);
                }
            }

            // Returns the original array rather than the offset..count slice.
            if (spaceCount == 0 && unsafeCount == 0) {
                return bytes;
            }

            byte[] result = new byte[count + unsafeCount * ConstantPool.GetInt(488)];
            int position = ConstantPool.GetInt(492);

            // The three branches must consume exactly the sizes counted in the first pass, or
            // position runs past the allocated array.
            for (int index = ConstantPool.GetInt(496); index < count; index += ConstantPool.GetInt(544)) {
                byte value = bytes[offset + index];
                char current = (char) value;

                if (IsUrlSafeChar(current)) {
                    result[position] = value;
                    position += ConstantPool.GetInt(500);
                } else if (current == ConstantPool.GetInt(504)) {
                    result[position] = (byte) ConstantPool.GetInt(512);
                    position += ConstantPool.GetInt(508);
                } else {
                    result[position] = (byte) ConstantPool.GetInt(520);
                    position += ConstantPool.GetInt(516);
                    // The byte is split into a high and a low nibble, each masked and mapped to a
                    // digit by ToHexChar.
                    result[position] = (byte) ToHexChar(value >> ConstantPool.GetInt(528) & ConstantPool.GetInt(532));
                    position += ConstantPool.GetInt(524);
                    result[position] = (byte) ToHexChar(value & ConstantPool.GetInt(540));
                    position += ConstantPool.GetInt(536);
                }
            }

            return result;
        }

        /// <summary>
        /// Accepts three contiguous ranges first. It then treats one value specially, and
        /// classifies the rest by offset from a pooled base, with offsets 0, 1, 2, 5 and 6 sharing
        /// one result and 3 and 4 another.
        /// </summary>
        private static bool IsUrlSafeChar(char value) {
            if (value >= ConstantPool.GetInt(548) && value <= ConstantPool.GetInt(552) || (value >= ConstantPool.GetInt(556) && value <= ConstantPool.GetInt(560) || value >= ConstantPool.GetInt(564) && value <= ConstantPool.GetInt(568))) {
                return ConstantPool.GetInt(572) != 0;
            }

            if (value != ConstantPool.GetInt(576)) {
                switch (value - ConstantPool.GetInt(580)) {
                case 0:
                case 1:
                case 2:
                case 5:
                case 6:
                    return ConstantPool.GetInt(584) != 0;
                case 3:
                case 4:
                    return ConstantPool.GetInt(596) != 0;
                default:
                    if (value != ConstantPool.GetInt(588)) {
                        return ConstantPool.GetInt(596) != 0;
                    }

                    return ConstantPool.GetInt(592) != 0;
                }
            }

            return ConstantPool.GetInt(600) != 0;
        }

        /// <summary>
        /// Values up to the pooled limit are shifted by one base, and larger values are rebased
        /// onto a second range. Callers pass only masked nibbles.
        /// </summary>
        private static char ToHexChar(int value) {
            if (value <= ConstantPool.GetInt(604)) {
                return (char) (value + ConstantPool.GetInt(608));
            }

            return (char) (value - ConstantPool.GetInt(612) + ConstantPool.GetInt(616));
        }

        public event EventHandler<FetchResult> Completed;

        /// <summary>
        /// Copying the delegate into a local avoids a race in which the last handler unsubscribes
        /// between the null check and the call.
        /// </summary>
        private void OnCompleted(FetchResult result) {
            EventHandler<FetchResult> handler = Completed;

            if (handler != null) {
                handler(this, result);
            }
        }

        /// <summary>
        /// Raised on whichever thread runs CopyResponse: once before the first read and after every
        /// written chunk.
        /// </summary>
        public event EventHandler<ProgressEventArgs> ProgressChanged;

        private void OnProgressChanged(long bytesDone, long totalBytes) {
            EventHandler<ProgressEventArgs> handler = ProgressChanged;

            if (handler != null) {
                handler(this, new ProgressEventArgs(bytesDone, totalBytes));
            }
        }

        /// <summary>
        /// Raised after the destination is closed and before the calling method returns its success
        /// result.
        /// </summary>
        public event EventHandler<CancellationEventArgs> Cancelled;

        private void OnCancelled() {
            EventHandler<CancellationEventArgs> handler = Cancelled;

            if (handler != null) {
                handler(this, new CancellationEventArgs());
            }
        }
    }
}
