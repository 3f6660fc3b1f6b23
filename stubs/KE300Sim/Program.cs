// Stand-in for KE300 inverters, a device these machines lack. It answers Modbus RTU as the
// inverters whose slave addresses follow the serial device path on its command line:
//   mono KE300Sim.exe /tmp/ttyKE300-inverter 1 2
// Registers live in memory (0 where never written); 03H reads at most 12 of them, 06H stores one
// and echoes; a write of 2000H (control command) sets the state at 3000H; address 0 is broadcast.
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;

namespace IMCS.Stubs
{
	internal static class KE300Sim
	{
		private static void Main(string[] args)
		{
			// Unlike a real slave, each listed address starts with 3 in its state register 3000H.
			var inverters = args.Skip(1).ToDictionary(byte.Parse, a => new Dictionary<int, int> { [0x3000] = 3 });
			var port = new SerialPort(args[0]) { ReadTimeout = 20 };
			port.Open();
			var frame = new List<byte>();
			while (true)
			{
				try
				{
					frame.Add((byte)port.ReadByte());
					continue;
				}
				catch (TimeoutException)
				{
				}
				// A frame ends after 20 ms of silence, not the Modbus RTU gap of 3.5 characters.
				// Only 8-byte frames with a correct CRC are answered.
				if (frame.Count == 8 && Crc(frame, 6) == (frame[6] | frame[7] << 8))
				{
					Answer(port, inverters, frame);
				}
				frame.Clear();
			}
		}

		private static void Answer(SerialPort port, Dictionary<byte, Dictionary<int, int>> inverters, List<byte> request)
		{
			int register = request[2] << 8 | request[3], value = request[4] << 8 | request[5];
			var reply = new List<byte> { request[0] };
			if (request[1] == 6)
			{
				foreach (var inverter in inverters.Where(i => request[0] == 0 || i.Key == request[0]))
				{
					inverter.Value[register] = value;
					if (register == 0x2000 && value >= 1 && value <= 6)
					{
						// 1 forward run, 2 reverse run, 3 forward jog, 4 reverse jog, 5 and 6 stop
						inverter.Value[0x3000] = new[] { 1, 2, 1, 2, 3, 3 }[value - 1];
					}
				}
				reply = request.Take(6).ToList();
			}
			else if (request[1] == 3 && value > 12)
			{
				reply.AddRange(new byte[] { 0x83, 3 });
			}
			else if (request[1] == 3 && inverters.TryGetValue(request[0], out var registers))
			{
				reply.AddRange(new[] { (byte)3, (byte)(2 * value) });
				for (int i = 0; i < value; i++)
				{
					registers.TryGetValue(register + i, out int data);
					reply.AddRange(new[] { (byte)(data >> 8), (byte)data });
				}
			}
			// A function other than 03H or 06H gets no reply, where a Modbus slave answers with
			// exception code 01H.
			if (!inverters.ContainsKey(request[0]) || reply.Count < 3)
			{
				return;
			}
			int crc = Crc(reply, reply.Count);
			reply.AddRange(new[] { (byte)crc, (byte)(crc >> 8) });
			port.Write(reply.ToArray(), 0, reply.Count);
		}

		private static int Crc(List<byte> data, int length)
		{
			int crc = 0xFFFF;
			for (int i = 0; i < length; i++)
			{
				crc ^= data[i];
				for (int bit = 0; bit < 8; bit++)
				{
					crc = (crc & 1) != 0 ? crc >> 1 ^ 0xA001 : crc >> 1;
				}
			}
			return crc;
		}
	}
}
