#!/usr/bin/env python3
"""Stand-in for Microsoft SQL Server, which can't run here.

It speaks the part of TDS 7.4 that System.Data.SqlClient uses: PRELOGIN (no encryption), LOGIN7
checked as SQL Server checks a login, SQL batches and RPC sp_executesql with int and nvarchar
parameters, answering with int and nvarchar columns. It serves the one database named on its
command line and hands each statement to SQLite, in a file that it creates from db/schema.sql
when the file is missing.

    python3 stubs/sqlserver.py SampleWmsDb [--port 1433] [--user sa] [--password sa] [--file F]
"""
import argparse
import os
import re
import socketserver
import sqlite3
import struct

SQL_BATCH, RPC, REPLY, LOGIN7, PRELOGIN = 1, 3, 4, 16, 18
DONE_ERROR, DONE_COUNT = 0x2, 0x10
DONE, DONEPROC, DONEINPROC = 0xFD, 0xFE, 0xFF
PACKET_SIZE = 4096
SP_EXECUTESQL = 10
# Latin1_General, case-insensitive, accent-sensitive: the server's default collation.
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])
SERVER_NAME = "sqlserver-stand-in"
SCHEMA = os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "db", "schema.sql")


def b_varchar(text):
    data = text.encode("utf-16-le")
    return bytes([len(data) // 2]) + data


def us_varchar(text):
    data = text.encode("utf-16-le")
    return struct.pack("<H", len(data) // 2) + data


def token(kind, body):
    return bytes([kind]) + struct.pack("<H", len(body)) + body


def env_change(kind, new, old):
    return token(0xE3, bytes([kind]) + b_varchar(new) + b_varchar(old))


def error(number, state, severity, message):
    return token(0xAA, struct.pack("<iBB", number, state, severity) + us_varchar(message)
                 + b_varchar(SERVER_NAME) + b_varchar("") + struct.pack("<i", 1))


def done(status, count=0, kind=DONE):
    return struct.pack("<BHHQ", kind, status, 0, count)


def create_database(path):
    """Runs db/schema.sql, batch by batch, with its identity columns and N'' literals made SQLite's."""
    with open(SCHEMA, encoding="utf-8") as f:
        script = f.read()
    # AUTOINCREMENT: like an identity, a deleted row's ID is never handed out again.
    script = re.sub(r"\bint\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)\s+PRIMARY\s+KEY", "INTEGER PRIMARY KEY AUTOINCREMENT",
                    script, flags=re.I)
    script = re.sub(r"\bN'", "'", script)
    db = sqlite3.connect(path)
    for batch in re.split(r"^\s*GO\s*$", script, flags=re.I | re.M):
        db.executescript(batch)
    db.commit()
    db.close()


def column_types(db):
    """The declared type of each column name in the tables and views, first one found."""
    types = {}
    for (name,) in db.execute("select name from sqlite_master where type in ('table', 'view')"):
        for column in db.execute("pragma table_info([%s])" % name):
            types.setdefault(column[1].lower(), (column[2] or "").lower())
    return types


def is_int(declared, values):
    """Whether a column is sent as int: by its declared type, else by its values."""
    if declared:
        return "int" in declared
    return isinstance(next((v for v in values if v is not None), ""), int)


def col_metadata(columns):
    out = b"\x81" + struct.pack("<H", len(columns))
    for name, integer in columns:
        out += struct.pack("<IH", 0, 0x0001)  # user type, flags: nullable
        out += bytes([0x26, 4]) if integer else b"\xE7" + struct.pack("<H", 8000) + COLLATION
        out += b_varchar(name)
    return out


def row(columns, values):
    out = b"\xD1"
    for (name, integer), value in zip(columns, values):
        if value is None:
            out += b"\x00" if integer else b"\xFF\xFF"
        elif integer:
            out += b"\x04" + int(value).to_bytes(4, "little", signed=True)
        else:
            data = str(value).encode("utf-16-le")
            out += struct.pack("<H", len(data)) + data
    return out


class Reader:
    """Reads the values of an RPC request's parameters."""

    def __init__(self, data, pos):
        self.data, self.pos = data, pos

    def take(self, n):
        self.pos += n
        return self.data[self.pos - n:self.pos]

    def unpack(self, fmt):
        return struct.unpack("<" + fmt, self.take(struct.calcsize("<" + fmt)))[0]

    def parameter(self):
        name = self.take(self.unpack("B") * 2).decode("utf-16-le")
        self.take(1)  # status flags
        kind = self.unpack("B")
        if kind == 0x26:  # INTN
            self.take(1)
            size = self.unpack("B")
            return name, int.from_bytes(self.take(size), "little", signed=True) if size else None
        if kind == 0xE7:  # NVARCHAR
            self.take(7)  # maximum length, collation
            size = self.unpack("H")
            return name, None if size == 0xFFFF else self.take(size).decode("utf-16-le")
        raise ValueError("parameter type 0x%02X is not supported" % kind)


class Session(socketserver.BaseRequestHandler):
    def handle(self):
        self.db = None
        while True:
            kind, data = self.receive()
            if kind is None:
                break
            if kind == PRELOGIN:
                self.prelogin()
            elif kind == LOGIN7:
                self.login(data)
            elif kind == SQL_BATCH and self.db:
                start = struct.unpack_from("<I", data)[0]  # ALL_HEADERS
                self.send(self.execute(data[start:].decode("utf-16-le"), {}, DONE))
            elif kind == RPC and self.db:
                self.send(self.rpc(data))
            else:
                break
        if self.db:
            self.db.close()

    def receive(self):
        message = b""
        while True:
            header = self.exact(8)
            if header is None:
                return None, None
            body = self.exact(struct.unpack(">H", header[2:4])[0] - 8)
            if body is None:
                return None, None
            message += body
            if header[1] & 1:
                return header[0], message

    def exact(self, n):
        data = b""
        while len(data) < n:
            chunk = self.request.recv(n - len(data))
            if not chunk:
                return None
            data += chunk
        return data

    def send(self, message):
        step = PACKET_SIZE - 8
        parts = [message[i:i + step] for i in range(0, len(message), step)] or [b""]
        for number, part in enumerate(parts, 1):
            last = 1 if number == len(parts) else 0
            self.request.sendall(struct.pack(">BBHHBB", REPLY, last, len(part) + 8, 0, number % 256, 0) + part)

    def prelogin(self):
        options = [(0, bytes([16, 0, 0, 0, 0, 0])), (1, b"\x02"), (2, b"\x00"), (3, b""), (4, b"\x00")]
        offset = len(options) * 5 + 1
        head, body = b"", b""
        for kind, value in options:
            head += struct.pack(">BHH", kind, offset + len(body), len(value))
            body += value
        self.send(head + b"\xFF" + body)

    def login(self, data):
        def field(pos):
            offset, length = struct.unpack_from("<HH", data, pos)
            return data[offset:offset + 2 * length]

        user = field(40).decode("utf-16-le")
        password = bytes((((b ^ 0xA5) & 0x0F) << 4) | ((b ^ 0xA5) >> 4) for b in field(44)).decode("utf-16-le")
        database = field(68).decode("utf-16-le") or self.server.database
        if user != self.server.user or password != self.server.password:
            self.send(error(18456, 1, 14, "Login failed for user '%s'." % user) + done(DONE_ERROR))
        elif database.lower() != self.server.database.lower():
            self.send(error(4060, 1, 11, 'Cannot open database "%s" requested by the login. The login failed.' % database)
                      + error(18456, 1, 14, "Login failed for user '%s'." % user) + done(DONE_ERROR))
        else:
            self.db = sqlite3.connect(self.server.file, timeout=10, isolation_level=None)
            ack = b"\x01" + bytes([0x74, 0, 0, 4]) + b_varchar(SERVER_NAME) + bytes([16, 0, 0, 0])
            self.send(env_change(1, self.server.database, "master") + token(0xE3, b"\x07\x05" + COLLATION + b"\x00")
                      + env_change(4, str(PACKET_SIZE), str(PACKET_SIZE)) + token(0xAD, ack) + done(0))

    def rpc(self, data):
        reader = Reader(data, struct.unpack_from("<I", data)[0])
        length = reader.unpack("H")
        procedure = reader.unpack("H") if length == 0xFFFF else reader.take(length * 2).decode("utf-16-le")
        reader.take(2)  # option flags
        if procedure not in (SP_EXECUTESQL, "sp_executesql"):
            return error(2812, 62, 16, "Could not find stored procedure '%s'." % procedure) + done(DONE_ERROR, kind=DONEPROC)
        try:
            parameters = []
            while reader.pos < len(data):
                parameters.append(reader.parameter())
        except ValueError as e:
            return error(8016, 1, 16, str(e)) + done(DONE_ERROR, kind=DONEPROC)
        values = {name.lstrip("@"): value for name, value in parameters[2:]}
        result = self.execute(parameters[0][1], values, DONEINPROC)
        return result + b"\x79" + struct.pack("<i", 0) + done(0, kind=DONEPROC)

    def execute(self, sql, values, kind):
        try:
            cursor = self.db.execute(sql, values)
            if cursor.description is None:
                count = cursor.rowcount
                return done(DONE_COUNT if count >= 0 else 0, max(count, 0), kind)
            rows = cursor.fetchall()
            types = column_types(self.db)
            columns = [(d[0], is_int(types.get(d[0].lower(), ""), [r[i] for r in rows]))
                       for i, d in enumerate(cursor.description)]
            return col_metadata(columns) + b"".join(row(columns, r) for r in rows) + done(DONE_COUNT, len(rows), kind)
        except sqlite3.Error as e:
            return error(50000, 1, 16, str(e)) + done(DONE_ERROR, 0, kind)


class Server(socketserver.ThreadingTCPServer):
    daemon_threads = True
    allow_reuse_address = True


def main():
    parser = argparse.ArgumentParser(description="SQL Server stand-in over SQLite")
    parser.add_argument("database", help="the one database it serves")
    parser.add_argument("--port", type=int, default=1433)
    parser.add_argument("--user", default="sa")
    parser.add_argument("--password", default="sa")
    parser.add_argument("--file", help="the SQLite file; DATABASE.db in this folder by default")
    args = parser.parse_args()

    server = Server(("127.0.0.1", args.port), Session)
    server.database, server.user, server.password = args.database, args.user, args.password
    server.file = args.file or args.database + ".db"
    if not os.path.exists(server.file):
        create_database(server.file)
    print("listening on 127.0.0.1:%d" % server.server_address[1], flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
