# Stand-in for SQL Server on 127.0.0.1:1433: database X is SQLite file FOLDER/X.db, new from src/App_Data/schema.sql
import re, socketserver, sqlite3, struct, sys

COLLATION = b'\x09\x04\xd0\x00\x34'


def variant(value):
    if value is None:
        return bytes(4)
    if type(value) is str:
        value = b'\xe7\x07' + COLLATION + b'\x40\x1f' + value.encode('utf-16le')
    else:
        value = struct.pack('<Bxq', 0x7f, value) if type(value) is int else struct.pack('<Bxd', 0x3e, value)
    return struct.pack('<I', len(value)) + value


def parameters(data, pos):
    while pos < len(data):
        pos += 2 + 2 * data[pos]
        kind = data[pos]
        if kind == 0xe7:
            length, pos = struct.unpack_from('<H', data, pos + 8)[0], pos + 10
            yield data[pos:pos + length].decode('utf-16le')
        else:
            length, pos = data[pos + 2], pos + 3
            yield struct.unpack_from('<d', data, pos)[0] if kind == 0x6d else int.from_bytes(data[pos:pos + length], 'little', signed=True)
        pos += length


class Handler(socketserver.StreamRequestHandler):
    def handle(self):
        data, head = b'', self.rfile.read(8)
        while head:
            data += self.rfile.read(struct.unpack_from('>H', head, 2)[0] - 8)
            if head[1] & 1:
                getattr(self, 'message%d' % head[0])(data)
                data = b''
            head = self.rfile.read(8)

    def message18(self, data):
        self.send(b'\x01\0\x06\0\x01\xff\x02')

    def message16(self, data):
        start, length = struct.unpack_from('<HH', data, 68)
        self.db = sqlite3.connect(sys.argv[1] + '/' + data[start:start + 2 * length].decode('utf-16le') + '.db', isolation_level=None)
        if not self.db.execute('SELECT * FROM sqlite_master').fetchall():
            self.db.executescript(open('src/App_Data/schema.sql').read().replace('int IDENTITY', 'INTEGER'))
        self.send(b'\xad\x0a\0\x01\x74\0\0\x04\0\0\0\0\0\xe3\x08\0\x07\x05' + COLLATION + b'\0\xfd' + bytes(12))

    def message1(self, data):
        self.execute(data[data[0]:].decode('utf-16le'), {})

    def message3(self, data):
        values = list(parameters(data, data[0] + 6))
        self.execute(values[0], dict(zip(re.findall(r'@(\w+)', values[1]), values[2:])))

    def send(self, data):
        for i in range(0, len(data), 4000):
            self.wfile.write(struct.pack('>BBHI', 4, i + 4000 >= len(data), len(data[i:i + 4000]) + 8, 1) + data[i:i + 4000])

    def execute(self, text, params):
        reply, statements = b'', re.sub(r'SET IDENTITY_INSERT \w+ \w+', '', text).split(';')
        for i, statement in enumerate(statements):
            cursor = self.db.execute(statement, params)
            rows = cursor.fetchall()
            if cursor.description:
                reply += b'\x81' + struct.pack('<H', len(cursor.description))
                reply += b''.join(b'\0\0\0\0\1\0\x62\x50\x1f\0\0' + bytes([len(c[0])]) + c[0].encode('utf-16le') for c in cursor.description)
                reply += b''.join(b'\xd1' + b''.join(map(variant, row)) for row in rows)
            reply += b'\xfd' + struct.pack('<HHQ', 0x10 | (i < len(statements) - 1), 0, max(len(rows), cursor.rowcount))
        self.send(reply)


socketserver.TCPServer.allow_reuse_address = True
socketserver.ThreadingTCPServer(('127.0.0.1', 1433), Handler).serve_forever()
