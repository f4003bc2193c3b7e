// Stand-in for the local SQL Server that AppCommon's SQLHelper (System.Data.SqlClient) and DataSync talk to.
// It speaks the part of TDS 7.4 that the client uses, without encryption: prelogin, login, SQL batches and
// begin/commit/rollback of a transaction, and runs each statement on an SQLite file (Mono.Data.Sqlite), one
// SQLite connection per client connection. Oracle's to_date, which SQLBuilder writes for dates, is adapted
// as stubs/H2 adapts it. Start: mono SqlServer.exe <port> <sqlite file>; it listens on 127.0.0.1:<port> and
// prints one line when it does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using H2.DataBase.Dba;
using Mono.Data.Sqlite;

namespace SqlServer
{
    class Program
    {
        internal static string file;

        static void Main(string[] args)
        {
            int port = int.Parse(args[0], CultureInfo.InvariantCulture);
            file = Path.GetFullPath(args[1]);
            SqliteFunction.RegisterFunction(typeof(DbaShort.ToDateFunction));
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in on 127.0.0.1:{0}, database {1}", port, file);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => new Session(client).Run()) { IsBackground = true }.Start();
            }
        }
    }

    // One client connection: reads its messages and answers each.
    class Session
    {
        // SQL_Latin1_General_CP1_CI_AS (LCID 0x409, sort 52): the server's collation and that of its text columns.
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        TcpClient client;
        Stream stream;
        SqliteConnection conn;
        int packetSize = 4096;
        long transaction;

        public Session(TcpClient client)
        {
            this.client = client;
            stream = client.GetStream();
        }

        public void Run()
        {
            try
            {
                byte type;
                byte[] message;
                while (Read(out type, out message))
                {
                    switch (type)
                    {
                        case 0x12: PreLogin(); break;
                        case 0x10: Login(message); break;
                        case 0x01: Batch(Encoding.Unicode.GetString(message, Headers(message), message.Length - Headers(message))); break;
                        case 0x0E: TransactionRequest(BitConverter.ToUInt16(message, Headers(message))); break;
                        case 0x06: Send(Done(0x20, 0)); break;
                    }
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                if (conn != null) conn.Dispose();
                client.Close();
            }
        }

        // A message may span packets: an 8-byte header each (type, status with bit 1 on the last, big-endian length).
        bool Read(out byte type, out byte[] message)
        {
            MemoryStream data = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (!ReadFully(header, 8)) { message = null; return false; }
                type = header[0];
                byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadFully(body, body.Length)) { message = null; return false; }
                data.Write(body, 0, body.Length);
            } while ((header[1] & 1) == 0);
            message = data.ToArray();
            return true;
        }

        bool ReadFully(byte[] buffer, int count)
        {
            for (int done = 0, n; done < count; done += n)
            {
                if ((n = stream.Read(buffer, done, count - done)) == 0) return false;
            }
            return true;
        }

        // The reply goes as packets of type 4 within the packet size.
        void Send(params byte[][] tokens)
        {
            MemoryStream all = new MemoryStream();
            foreach (byte[] token in tokens) all.Write(token, 0, token.Length);
            byte[] data = all.ToArray();
            byte id = 1;
            int offset = 0;
            do
            {
                int n = Math.Min(packetSize - 8, data.Length - offset);
                bool last = offset + n == data.Length;
                byte[] packet = new byte[n + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 1 : 0);
                packet[2] = (byte)((n + 8) >> 8);
                packet[3] = (byte)(n + 8);
                packet[6] = id++;
                Array.Copy(data, offset, packet, 8, n);
                stream.Write(packet, 0, packet.Length);
                offset += n;
            } while (offset < data.Length);
        }

        // ALL_HEADERS: its first DWORD is its whole length.
        static int Headers(byte[] message)
        {
            return BitConverter.ToInt32(message, 0);
        }

        // Options VERSION and ENCRYPTION (2: not supported, so no TLS follows), then the terminator.
        void PreLogin()
        {
            byte[] reply = { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 15, 0, 0x07, 0xD0, 0, 0, 0x02 };
            Send(reply);
        }

        void Login(byte[] message)
        {
            packetSize = BitConverter.ToInt32(message, 8);
            conn = new SqliteConnection("Data Source=" + Program.file);
            conn.Open();
            string size = packetSize.ToString(CultureInfo.InvariantCulture);
            Token login = new Token(0xAD);
            login.Byte(1).Bytes(0x74, 0, 0, 4).BVarChar("SQLite").Bytes(15, 0, 0x07, 0xD0);
            Send(EnvChange(1, BVarChar("master"), BVarChar("master")),
                EnvChange(7, new Token(null).Byte(5).Bytes(Collation).ToArray(), new byte[] { 0 }),
                EnvChange(4, BVarChar(size), BVarChar(size)),
                login.ToArray(), Done(0, 0));
        }

        // Begin (5), commit (7) and rollback (8) on SQLite, each told by its ENVCHANGE with the 8-byte descriptor.
        void TransactionRequest(ushort request)
        {
            string sql = request == 5 ? "BEGIN" : request == 7 ? "COMMIT" : "ROLLBACK";
            try
            {
                using (SqliteCommand cmd = new SqliteCommand(sql, conn)) cmd.ExecuteNonQuery();
            }
            catch (SqliteException ex)
            {
                Send(Error(ex.Message), Done(0x02, 0));
                return;
            }
            byte[] descriptor = new byte[9];
            descriptor[0] = 8;
            if (request == 5) transaction++;
            BitConverter.GetBytes(transaction).CopyTo(descriptor, 1);
            byte[] empty = { 0 };
            byte type = (byte)(request == 5 ? 8 : request == 7 ? 9 : 10);
            Send(request == 5 ? EnvChange(type, descriptor, empty) : EnvChange(type, empty, descriptor), Done(0, 0));
        }

        // A query answers its columns and rows; any other statement the rows it changed; a failure SQLite's message.
        void Batch(string sql)
        {
            List<object[]> rows = new List<object[]>();
            string[] names;
            int changed;
            try
            {
                using (SqliteCommand cmd = new SqliteCommand(sql, conn))
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    names = new string[reader.FieldCount];
                    for (int i = 0; i < names.Length; i++) names[i] = reader.GetName(i);
                    while (reader.Read())
                    {
                        object[] row = new object[names.Length];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
                    changed = reader.RecordsAffected;
                }
            }
            catch (SqliteException ex)
            {
                Send(Error(ex.Message), Done(0x02, 0));
                return;
            }
            if (names.Length == 0)
            {
                Send(Done(0x10, changed));
                return;
            }
            // A column is an integer (INTN) or a real (FLTN) when all its values are, else text (NVARCHAR).
            byte[] types = new byte[names.Length];
            Token meta = new Token(null).Byte(0x81).UShort(names.Length);
            for (int i = 0; i < names.Length; i++)
            {
                types[i] = 0x26;
                foreach (object[] row in rows)
                {
                    TypeCode code = Convert.GetTypeCode(row[i]);
                    if (code >= TypeCode.Single && code <= TypeCode.Decimal && types[i] == 0x26) types[i] = 0x6D;
                    else if (code != TypeCode.DBNull && (code < TypeCode.SByte || code > TypeCode.Decimal)) types[i] = 0xE7;
                }
                meta.Int(0).UShort(1).Byte(types[i]);
                if (types[i] == 0xE7) meta.UShort(8000).Bytes(Collation);
                else meta.Byte(8);
                meta.BVarChar(names[i]);
            }
            Token data = new Token(null);
            foreach (object[] row in rows)
            {
                data.Byte(0xD1);
                for (int i = 0; i < names.Length; i++)
                {
                    object value = row[i];
                    if (types[i] == 0xE7)
                    {
                        if (value is DBNull) { data.UShort(0xFFFF); continue; }
                        string text = value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                            : Convert.ToString(value, CultureInfo.InvariantCulture);
                        data.UShort(text.Length * 2).Bytes(Encoding.Unicode.GetBytes(text));
                    }
                    else if (value is DBNull) data.Byte(0);
                    else if (types[i] == 0x26) data.Byte(8).Bytes(BitConverter.GetBytes(Convert.ToInt64(value)));
                    else data.Byte(8).Bytes(BitConverter.GetBytes(Convert.ToDouble(value)));
                }
            }
            Send(meta.ToArray(), data.ToArray(), Done(0x10, rows.Count));
        }

        static byte[] EnvChange(byte type, byte[] newValue, byte[] oldValue)
        {
            return new Token(0xE3).Byte(type).Bytes(newValue).Bytes(oldValue).ToArray();
        }

        static byte[] BVarChar(string text)
        {
            return new Token(null).BVarChar(text).ToArray();
        }

        // ERROR: number, state, class 16, message, server and procedure names, line.
        static byte[] Error(string message)
        {
            return new Token(0xAA).Int(50000).Byte(1).Byte(16).UShort(message.Length).Bytes(Encoding.Unicode.GetBytes(message))
                .BVarChar("SQLite").BVarChar("").Int(1).ToArray();
        }

        // DONE: status (0x10 count valid, 0x02 error, 0x20 attention), command, 8-byte row count.
        static byte[] Done(int status, long count)
        {
            return new Token(null).Byte(0xFD).UShort(status).UShort(0).Bytes(BitConverter.GetBytes(count)).ToArray();
        }
    }

    // A token's bytes, little-endian; a token type given up front also gets its 2-byte length.
    class Token
    {
        MemoryStream data = new MemoryStream();
        byte? type;

        public Token(byte? type)
        {
            this.type = type;
        }

        public Token Byte(int value)
        {
            data.WriteByte((byte)value);
            return this;
        }

        public Token Bytes(params byte[] values)
        {
            data.Write(values, 0, values.Length);
            return this;
        }

        public Token UShort(int value)
        {
            return Bytes(BitConverter.GetBytes((ushort)value));
        }

        public Token Int(int value)
        {
            return Bytes(BitConverter.GetBytes(value));
        }

        public Token BVarChar(string text)
        {
            return Byte(text.Length).Bytes(Encoding.Unicode.GetBytes(text));
        }

        public byte[] ToArray()
        {
            if (type == null) return data.ToArray();
            return new Token(null).Byte(type.Value).UShort((int)data.Length).Bytes(data.ToArray()).data.ToArray();
        }
    }
}
