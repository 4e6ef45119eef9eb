/*
 * Sends the whole content of a reader's stream to a TCP address and port, and can read back a
 * reply. SendFile and SendAndReceive each check the address with TryParseAddress, rewind the
 * stream, send it in 512-byte blocks over a new connection and close it. SendAndReceive then fills
 * the caller's buffer until a byte limit, a closed connection or a closing form feed. On a socket
 * error it puts an error message in the buffer instead; other errors are shown in a message box.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows;

internal static class SocketHelper
{
    /// <summary>
    /// In milliseconds, as Socket.ReceiveTimeout expects; the value is also shown in the error
    /// text.
    /// </summary>
    private const int ReceiveTimeout = 5000;

    public static bool TryParseAddress(string addressText, ref IPAddress address)
    {
        // This returns false if the address string is not syntactically correct
        bool valid = IPAddress.TryParse(addressText, out address);
        return valid;
    }

    /// <summary>
    /// Does nothing when the address does not parse. Socket errors and any other exception are
    /// shown to the user in a message box, not thrown.
    /// </summary>
    public static int SendFile(BinaryReader reader, string addressText, int port)
    {
        int result = 0;
        IPAddress address = new IPAddress(0L);
        if (TryParseAddress(addressText, ref address))
        {
            try
            {
                IPEndPoint endPoint = new IPEndPoint(address, port);
                Socket socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                socket.Connect(endPoint);

                int chunkLength;
                byte[] chunk;
                reader.BaseStream.Position = 0L;            // start from the beginning of the stream
                chunk = reader.ReadBytes(512);              // empty when there is nothing left to read
                while ((chunkLength = chunk.Length) != 0)
                {
                    socket.Send(chunk, chunkLength, SocketFlags.None);
                    chunk = reader.ReadBytes(512);
                }
                socket.Close();
            }
            catch (SocketException e)
            {
                MessageBox.Show(StringTable.GetString(-207278690) + e.Message
                    + StringTable.GetString(-207278596) + e.ErrorCode
                    + StringTable.GetString(-207278624) + e.SocketErrorCode,
                    StringTable.GetString(-207278642), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            catch (Exception e)
            {
                MessageBox.Show(StringTable.GetString(-207279053) + e.ToString(), StringTable.GetString(-207278642), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }
        return result;
    }

    /// <summary>
    /// buffer must already be allocated, and its length caps how much is read. When
    /// skipFirstFormFeed is true, the reply ends at the second form feed (byte 12); otherwise it
    /// ends at the first.
    /// </summary>
    public static int SendAndReceive(BinaryReader reader, string addressText, int port, int maxLength, ref byte[] buffer, ref int bufferLength, bool skipFirstFormFeed)
    {
        int result = 0;
        IPAddress address = new IPAddress(0L);
        if (TryParseAddress(addressText, ref address))
        {
            try
            {
                IPEndPoint endPoint = new IPEndPoint(address, port);
                Socket socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                socket.Connect(endPoint);

                int chunkLength;
                byte[] chunk;
                reader.BaseStream.Position = 0L;            // start from the beginning of the stream
                chunk = reader.ReadBytes(512);              // empty when there is nothing left to read
                while ((chunkLength = chunk.Length) != 0)
                {
                    socket.Send(chunk, chunkLength, SocketFlags.None);
                    chunk = reader.ReadBytes(512);
                }

                // Now read the reply, up to the maximum length or the closing form feed

                int received = 0;
                int count;
                bool finished = false;
                // Starting formFeedSeen as true makes the first form feed end the read.
                bool formFeedSeen = !skipFirstFormFeed;

                socket.ReceiveTimeout = ReceiveTimeout;
                while (!finished)
                {
                    // Reads at most 512 bytes at a time, and never past the end of the buffer.
                    count = Math.Min(512, buffer.Length - received);
                    chunkLength = socket.Receive(buffer, received, count, SocketFlags.None);
                    received += chunkLength;
                    if (received >= maxLength)
                    {
                        finished = true;
                    }
                    else if (chunkLength == 0)
                    {
                        finished = true;                    // connection closed or buffer full
                    }
                    else
                    {
                        // Only the bytes from this receive are scanned; any bytes after the ending
                        // form feed in the same receive still count in received.
                        for (int i = received - chunkLength; i < received && !finished; i++)
                        {
                            if (buffer[i] == 12)
                            {
                                if (!formFeedSeen)
                                {
                                    formFeedSeen = true;
                                }
                                else
                                {
                                    finished = true;
                                }
                            }
                        }
                    }
                }
                bufferLength = received;
                socket.Close();
            }
            catch (SocketException e)
            {
                // A socket error, a receive timeout included, replaces buffer with the UTF-8 text
                // of an error message, so the caller shows it where the reply would be; bytes
                // received before the error are dropped.
                UTF8Encoding encoding = new UTF8Encoding();
                string message = StringTable.GetString(-207279066) + ReceiveTimeout
                    + StringTable.GetString(-207278991) + e.Message
                    + StringTable.GetString(-207278596) + e.ErrorCode
                    + StringTable.GetString(-207278624) + e.SocketErrorCode
                    + StringTable.GetString(-207279018);
                // The byte count is taken separately, but it matches the length of the array
                // GetBytes returns for the same text.
                bufferLength = encoding.GetByteCount(message);
                buffer = encoding.GetBytes(message);
            }
            catch (Exception e)
            {
                MessageBox.Show(StringTable.GetString(-207279025) + e.ToString(), StringTable.GetString(-207278642), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }
        return result;
    }
}
