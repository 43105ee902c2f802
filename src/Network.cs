/*
 * Keeps one TCP connection to a game server, sending pooled byte arrays in order and cutting the
 * received byte stream into length-prefixed packets. ConnectToServerAsync closes any previous
 * socket and starts a connect; handleConnect then raises connectCompleted and starts
 * handleReceive, which starts the next read after every read. Outgoing buffers pass through
 * writeQueue so that one BeginSend at a time is in flight, and handleDataSend starts the next one.
 * The socket callbacks push commands to main_loop and whole packets to PacketRecv.
 * closedSocketByMe and socketCloseReserved let the callbacks tell an expected close from a lost
 * connection.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;

class Network : Singleton<Network> {
    #region Singleton_connect_callback
    public delegate void ConnectCompleted();

    public delegate void Disconnected();

    /// <summary>
    /// Raised from handleConnect before connected is set. The connect_complete_to_* handlers below
    /// remove themselves, so each subscription fires once.
    /// </summary>
    public ConnectCompleted connectCompleted;
    public Disconnected disconnected;
    #endregion

    #region member variables (1)
    /// <summary>
    /// State passed to the socket callbacks. For the receive loop, Buffer is a linear window: bytes
    /// in [head, tail) have arrived but are not yet cut into packets. For sends, Buffer and
    /// sendSize give the bytes to write.
    /// </summary>
    public class AsyncObject {
        public byte[] Buffer;
        public int sendSize;
        public Socket WorkingSocket;

        public int head;
        public int tail;

        public AsyncObject() {
            Buffer = null;
            sendSize = 0;

            head = 0;
            tail = 0;
        }

        /// <summary>
        /// Allocates the receive window; head and tail start at zero, so the first read fills from
        /// offset 0.
        /// </summary>
        public AsyncObject(int bufferSize) {
            Buffer = new byte[bufferSize];
            sendSize = bufferSize;

            head = 0;
            tail = 0;
        }
    }

    private bool connected;
    private Socket socket;
    /// <summary>
    /// Socket this client shut down itself. When its pending read ends with zero bytes, or a send
    /// on it fails, the callbacks clear this field and push no cmd_disconnect.
    /// </summary>
    private Socket closedSocketByMe;
    /// <summary>
    /// Socket whose close by the peer is expected, set by ReserveClose. A zero-byte read on it is
    /// logged and the field is cleared.
    /// </summary>
    private Socket socketCloseReserved;

    private AsyncCallback fnReceiveHandler;
    private AsyncCallback fnSendHandler;
    private AsyncCallback fnConnectHandler;

    /// <summary>
    /// Byte length of size_header, the length prefix that starts every received packet.
    /// </summary>
    private int ss;
    /// <summary>
    /// Size of the receive window and of the largest packet accepted. A prefix announcing more than
    /// this drops the connection.
    /// </summary>
    private const int MSG_MAX_LENGTH = 10240;

    /// <summary>
    /// Outgoing messages in send order. The front item is the one being sent and stays queued until
    /// its send completes. Guarded by queLock because SendMessage and the send callback can run on
    /// different threads.
    /// </summary>
    private Queue<AsyncObject> writeQueue = new Queue<AsyncObject>();
    private object queLock = new object();

    /// <summary>
    /// Each handler is wrapped in a delegate once, so every Begin* call reuses the same instance.
    /// </summary>
    public Network() {
        fnReceiveHandler = new AsyncCallback(handleReceive);
        fnSendHandler = new AsyncCallback(handleDataSend);
        fnConnectHandler = new AsyncCallback(handleConnect);
        ss = Marshal.SizeOf(typeof(size_header));
    }

    public string ip {
        get;
        private set;
    }

    public ushort port {
        get;
        private set;
    }

    public bool Connected {
        get { return connected; }
    }

    #endregion

    #region Public Methods (7)
    public void init() { }

    /// <summary>
    /// Acts only on a connected socket. Unlike Close, it leaves the write queue, the connected flag
    /// and the socket field as they are.
    /// </summary>
    public void release() {
        if (socket == null) {
            return;
        }

        if (!socket.Connected) {
            return;
        }

        socket.Shutdown(SocketShutdown.Both);
        socket.Close();
    }

    public void ConnectToServerAsync(string hostName, ushort hostPort) {
        // Close(true) first returns queued send buffers to the pool. If a connected socket exists,
        // it is marked closedSocketByMe, so its pending read ending with zero bytes is not
        // reported as a server disconnect.
        Close(true);
        ip = hostName;
        port = hostPort;

        socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        try {
            // One AsyncObject serves the whole connection: it carries the socket into
            // handleConnect and then becomes the receive window.
            AsyncObject workObject = new AsyncObject(MSG_MAX_LENGTH);
            workObject.WorkingSocket = socket;
            socket.BeginConnect(hostName, hostPort, fnConnectHandler, workObject);
        }
        catch (SocketException se) {
            // Only failures thrown by BeginConnect itself land here; a connect that fails later
            // surfaces in handleConnect.
            string msg = string.Format("connect fail\nmsg : {0}", se.NativeErrorCode);
            LOG.dev(msg, "ERROR");
            Singleton<main_loop>.Inst.Push(new cmd_disconnect());
        }
    }

    /// <summary>
    /// Called after a request that ends with the server closing this socket, such as server_switch
    /// and req_proxy_info, so that handleReceive does not report the close.
    /// </summary>
    public void ReserveClose() {
        socketCloseReserved = socket;
    }

    public void Close(bool closeByMe = false) {
        ByteArrayPool pool = Singleton<PacketSend>.Inst.pool;

        // The queue is drained before the connected check, so buffers go back to the PacketSend
        // pool even when no connection was up.
        lock (queLock) {
            while (writeQueue.Count != 0) {
                pool.Delete(writeQueue.Dequeue().Buffer);
            }
        }

        if (!connected) {
            return;
        }

        connected = false; //must

        if (socket == null) {
            return;
        }

        if (!socket.Connected) {
            socket.Close();
            return;
        }

        if (closeByMe)
            closedSocketByMe = socket;

        try {
            socket.Shutdown(SocketShutdown.Both);
            socket.Close();
        }
        catch (System.Exception e) {
            LOG.dev(e.Message, "ERROR");
        }
        // With socket cleared, SendMessage refuses sends until the next connect.
        socket = null;
    }

    public void SendMessage(byte[] buffer, int size) {
        if (socket == null) {
            LOG.dev(str_mgr.Inst.get(str_client.C_ERR_NO_SOCKET));
            return;
        }
        try {
            AsyncObject ao = new AsyncObject();
            ao.WorkingSocket = socket;

            ao.Buffer = buffer;
            ao.sendSize = size;
            // A count of one after enqueuing means no send was in flight, so this call starts it.
            // Otherwise handleDataSend picks the buffer up when the earlier sends finish. From
            // here the queue owns the buffer until the send completes or Close runs.
            int itemsInQue = 0;
            lock (queLock) {
                writeQueue.Enqueue(ao);
                itemsInQue = writeQueue.Count;
            }

            if (itemsInQue == 1)
                socket.BeginSend(ao.Buffer, 0, ao.sendSize, SocketFlags.None, fnSendHandler, ao);
        }
        catch (System.Exception e) {
            Close(true);
            LOG.dev(e.Message, "ERROR");
            Singleton<main_loop>.Inst.Push(new cmd_disconnect());
        }
    }
    #endregion
    #region Private Methods (2)
    void handleConnect(IAsyncResult ar) {
        try {
            AsyncObject ao = (AsyncObject)ar.AsyncState;
            ao.WorkingSocket.EndConnect(ar);

            LOG.dev("connect success");

            if (connectCompleted != null)
                connectCompleted();

            // connectCompleted handlers run before this line, so they still see Connected as
            // false.
            connected = true;

            // The first read fills the whole window from offset 0; later reads start at tail.
            ao.WorkingSocket.BeginReceive(ao.Buffer,
                                          0,
                                          MSG_MAX_LENGTH,
                                          0,
                                          fnReceiveHandler,
                                          ao);
        }
        catch (SocketException se) {
            // A failed connect closes the new socket and queues cmd_clear_net_info ahead of
            // cmd_disconnect for the main loop.
            LOG.dev(se.Message, "ERROR");
            ((AsyncObject)ar.AsyncState).WorkingSocket.Close();
            Singleton<main_loop>.Inst.Push(new cmd_clear_net_info());
            Singleton<main_loop>.Inst.Push(new cmd_disconnect());
        }
    }

    void handleReceive(IAsyncResult ar) {
        AsyncObject ao = (AsyncObject)ar.AsyncState;

        // A socket that is no longer connected gets no further BeginReceive, so its read loop ends
        // here.
        if (!ao.WorkingSocket.Connected) {
            LOG.dev("socket not connected");
            return;
        }

        int ret = 0;
        try {
            ret = ao.WorkingSocket.EndReceive(ar);
        }
        catch (System.Exception e) {
            //this may happen when suddenly network is cleared , but not notified by tcp disconnect.
            //or when me close it
            LOG.dev(e.Message, "ERROR");
            Singleton<main_loop>.Inst.Push(new cmd_disconnect());
            return;
        }

        //fail to receive but no error code generated
        if (ret <= 0) {
            // Zero bytes means the connection closed. Only a close that neither Close(true) nor
            // ReserveClose marked is reported.
            if (ao.WorkingSocket == closedSocketByMe) {
                LOG.dev("closed by me");
                closedSocketByMe = null;
            }
            else if (ao.WorkingSocket == socketCloseReserved) {
                LOG.dev("disconnect reserved socket");
                socketCloseReserved = null;
            }
            else {
                LOG.dev("detected disconnected from server");
                Singleton<main_loop>.Inst.Push(new cmd_disconnect());
            }

            return;
        }
        ao.tail += ret;

        // Cuts as many whole packets as the window holds. Example with a two-byte prefix holding
        // 30: the packet spans 32 bytes, so it is copied out once tail - head reaches 32, and head
        // then moves on by 32.
        while (ao.head < ao.tail) {
            //I have not received entire size header
            if ((ao.tail - ao.head) < ss)
                break;

            size_header ah = (size_header)PacketUtil.RawDeSerialize(ao.Buffer, typeof(size_header), ao.head);
            int cb = ah.header_size_ + ss;

            // This runs before the partial-packet test, so an oversized length is rejected at once
            // instead of waiting for bytes that could never fit.
            if (cb > MSG_MAX_LENGTH) {
                DropInvalidPacket(cb);
                return;
            }

            //I have not received entire packet
            if ((ao.head + cb) > ao.tail)
                break;

            // Each packet gets its own pooled array, which PacketRecv.update returns after
            // dispatch. A missing array, or one smaller than cb, is handled like an invalid
            // packet.
            ByteArrayPool pool = Singleton<PacketRecv>.Inst.pool;
            byte[] packet = pool.New();

            if (packet == null || cb > packet.Length) {
                if (packet != null)
                    pool.Delete(packet);
                DropInvalidPacket(cb);
                return;
            }

            System.Buffer.BlockCopy(ao.Buffer,
                                    ao.head,
                                    packet,
                                    0,
                                    cb);

            //packet enqueue
            Singleton<PacketRecv>.Inst.Push(packet);
            ao.head += cb;
        }

        // Compaction happens only once the window is filled to its end, and it moves the unread
        // bytes to the front. Example: head 10200 and tail 10240 give len 40, so 40 bytes of a
        // partial packet move to offset 0 and the next read fills from 40.
        if (ao.tail >= MSG_MAX_LENGTH) {
            int len = MSG_MAX_LENGTH - ao.head;
            System.Buffer.BlockCopy(
                ao.Buffer,
                ao.head,
                ao.Buffer,
                0,
                len);
            ao.head = 0;
            ao.tail = len;
        }

        // Starts the next read at tail, into the space left after it, which keeps the loop running
        // for the life of the socket.
        try {
            ao.WorkingSocket.BeginReceive(ao.Buffer,
                                          ao.tail,
                                          MSG_MAX_LENGTH - ao.tail,
                                          0,
                                          fnReceiveHandler,
                                          ao);
        }
        catch (System.Exception e) {
            LOG.dev(e.Message, "ERROR");
            // A failure on a socket this client closed is expected and is not reported.
            if (ao.WorkingSocket != closedSocketByMe)
                Singleton<main_loop>.Inst.Push(new cmd_disconnect());
        }
    }

    /// <summary>
    /// Callers return right after this without starting another read, so the connection's read loop
    /// stops.
    /// </summary>
    void DropInvalidPacket(int size) {
        LOG.dev("invalid packet size : " + size, "ERROR");
        Close(true);
        Singleton<main_loop>.Inst.Push(new cmd_disconnect());
    }

    void handleDataSend(IAsyncResult ar) {
        AsyncObject ao = (AsyncObject)ar.AsyncState;

        try {
            ao.WorkingSocket.EndSend(ar);

            int itemsInQue;
            AsyncObject newAo = null;
            ByteArrayPool pool = Singleton<PacketSend>.Inst.pool;

            lock (queLock) {
                // The finished send is the front item; it is removed here and its buffer returned
                // to the pool. The next item is only peeked, so SendMessage still sees a non-empty
                // queue and does not start a second send.
                pool.Delete(writeQueue.Dequeue().Buffer);

                itemsInQue = writeQueue.Count;
                if (itemsInQue != 0)
                    newAo = writeQueue.Peek();
            }

            if (itemsInQue == 0)
                return;

            ao.WorkingSocket.BeginSend(newAo.Buffer,
                             0,
                             newAo.sendSize,
                             SocketFlags.None,
                             fnSendHandler,
                             ao);
        }
        catch (System.Exception e) {
            // A failed send on a socket this client closed clears the marker and returns quietly;
            // any other failure closes the connection and reports it.
            if (ao.WorkingSocket == closedSocketByMe) {
                closedSocketByMe = null;
                return;
            }

            Close(true);
            LOG.dev(e.Message, "ERROR");

            Singleton<main_loop>.Inst.Push(new cmd_disconnect());
        }
    }
    #endregion
    #region Singleton Class New Method (2)
    //server switch 
    public void connect_complete_to_switch_server()
    {
        // Removing itself makes this a one-shot handler: it fires on the next completed connect
        // only, then queues its command for the main loop.
        connectCompleted -= connect_complete_to_switch_server;
        Singleton<main_loop>.Inst.Push(new cmd_conn_complete_switch());
    }

    //server loadbalancing
    public void connect_complete_to_loadbalance_server()
    {
        // Same one-shot pattern, for the load-balance server.
        connectCompleted -= connect_complete_to_loadbalance_server;
        Singleton<main_loop>.Inst.Push(new cmd_conn_complete_loadbalance());
    }

    //server normal proxy , login
    public void connect_complete_to_proxy_server()
    {
        // Same one-shot pattern, for a login through the proxy.
        connectCompleted -= connect_complete_to_proxy_server;

        Singleton<main_loop>.Inst.Push(new cmd_conn_complete_proxy());
    }

    //server normal proxy , relogin
    public void connect_complete_to_proxy_server_relogin()
    {
        // Same one-shot pattern, for a relogin through the proxy.
        connectCompleted -= connect_complete_to_proxy_server_relogin;

        Singleton<main_loop>.Inst.Push(new cmd_conn_complete_proxy_relogin());
    }

    #endregion
}
