/*
 * Sends Modbus RTU requests for function 03H (read registers) and 06H (write one register) on a
 * serial port the caller opens and owns, and checks each reply. Read and Write both go through
 * Request. Request adds the CRC, reads until the expected number of bytes has arrived, and turns
 * silence, a bad CRC or an exception reply into exceptions.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;

namespace IMCS
{
	/// <summary>KE300 Modbus RTU master on the main window's serial port.</summary>
	internal class Modbus
	{
		private const int Timeout = 300;
		private readonly SerialPort Port;

		public Modbus(SerialPort port)
		{
			Port = port;
			Port.ReadTimeout = Timeout;
		}

		/// <summary>03H: reads count (at most 12) registers from register on.</summary>
		public int[] Read(int address, int register, int count)
		{
			// A reply is address, function, byte count, two bytes per register and two CRC bytes.
			// For example, count 3 gives 11 bytes, with the registers high byte first at offsets
			// 3-4, 5-6 and 7-8.
			byte[] reply = Request(address, 3, register, count, 5 + 2 * count);
			int[] values = new int[count];
			for (int i = 0; i < count; i++)
			{
				values[i] = reply[3 + 2 * i] << 8 | reply[4 + 2 * i];
			}
			return values;
		}

		/// <summary>06H: writes one register; address 0 is broadcast, which nobody answers.</summary>
		public void Write(int address, int register, int value)
		{
			// A 06H reply echoes the 8-byte request, so 8 bytes are expected.
			Request(address, 6, register, value, 8);
		}

		private byte[] Request(int address, int function, int register, int value, int length)
		{
			byte[] frame = { (byte)address, (byte)function, (byte)(register >> 8), (byte)register, (byte)(value >> 8), (byte)value, 0, 0 };
			int crc = Crc(frame, 6);
			frame[6] = (byte)crc;
			frame[7] = (byte)(crc >> 8);
			// Drops bytes left from an earlier late reply so they are not read as part of this
			// one.
			Port.DiscardInBuffer();
			Port.Write(frame, 0, frame.Length);
			if (address == 0)
			{
				Thread.Sleep(Timeout / 3);
				return null;
			}
			byte[] reply = new byte[length];
			int count = 0;
			try
			{
				while (count < length)
				{
					count += Port.Read(reply, count, length - count);
					// Bit 7 of the function byte marks an exception reply, which is only 5 bytes
					// long, so reading stops there.
					if (count >= 2 && (reply[1] & 0x80) != 0)
					{
						length = 5;
					}
				}
			}
			catch (TimeoutException)
			{
				throw new TimeoutException($"Inverter {address} does not answer.");
			}
			crc = Crc(reply, length - 2);
			if (reply[length - 2] != (byte)crc || reply[length - 1] != (byte)(crc >> 8))
			{
				throw new IOException($"Inverter {address}: CRC error in the reply.");
			}
			if ((reply[1] & 0x80) != 0)
			{
				throw new IOException($"Inverter {address} refused the request (exception code {reply[2]:X2}H).");
			}
			return reply;
		}

		/// <summary>
		/// CRC-16 as Modbus uses it: start value FFFFh and reflected polynomial A001h; the low byte
		/// goes first in the frame.
		/// </summary>
		private static int Crc(byte[] data, int length)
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
