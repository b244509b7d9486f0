/*
 * Converts numbers between the host's byte order and a fixed big-endian or little-endian order.
 * Each GetBigEndian overload swaps bytes only on little-endian hosts, and each GetLittleEndian
 * overload only on big-endian hosts, so the same call gives the same result on either platform.
 * Applying a conversion twice restores the input. The private swapByteOrder overloads reverse the
 * bytes with shifts and masks, except the double overload, which reverses a byte array.
 */
using System;
using BitConverter = System.BitConverter;

namespace LuaFramework {

    /// <summary>
    /// 提供一些Convert
    /// </summary>
    public class Converter {

        /// <summary>
        /// 获取大端字节对应值
        /// 主要是为了兼容android和ios的问题
        /// </summary>
        public static int GetBigEndian(int value) {
            if (BitConverter.IsLittleEndian) {
                return swapByteOrder(value);
            }
            return value;
        }

        public static ushort GetBigEndian(ushort value) {
            if (BitConverter.IsLittleEndian) {
                return swapByteOrder(value);
            }
            return value;
        }

        public static uint GetBigEndian(uint value) {
            if (BitConverter.IsLittleEndian) {
                return swapByteOrder(value);
            }
            return value;
        }

        public static long GetBigEndian(long value) {
            if (BitConverter.IsLittleEndian) {
                return swapByteOrder(value);
            }
            return value;
        }

        public static double GetBigEndian(double value) {
            if (BitConverter.IsLittleEndian) {
                return swapByteOrder(value);
            }
            return value;
        }

        public static float GetBigEndian(float value) {
            if (BitConverter.IsLittleEndian) {
                // Float has no swap overload of its own, so its bits are reinterpreted as an int,
                // swapped, and read back as a float.
                return BitConverter.Int32BitsToSingle(swapByteOrder(BitConverter.SingleToInt32Bits(value)));
            }
            return value;
        }

        public static int GetLittleEndian(int value) {
            if (BitConverter.IsLittleEndian) {
                return value;
            }
            return swapByteOrder(value);
        }

        public static uint GetLittleEndian(uint value) {
            if (BitConverter.IsLittleEndian) {
                return value;
            }
            return swapByteOrder(value);
        }

        public static ushort GetLittleEndian(ushort value) {
            if (BitConverter.IsLittleEndian) {
                return value;
            }
            return swapByteOrder(value);
        }

        public static double GetLittleEndian(Double value) {
            if (BitConverter.IsLittleEndian) {
                return value;
            }
            return swapByteOrder(value);
        }

        private static int swapByteOrder(int value) {
            // For example, 0x11223344 becomes 0x44332211. The 0xff masks drop the sign bits that
            // the arithmetic right shift copies in. Mixing int with the uint mask is computed as
            // long and then cast back to int.
            int result = (int)(((value >> 24) & 0xff) | ((value >> 8) & 0xff00) | ((value << 8) & 0xff0000) | ((value << 24) & 0xff000000));
            return result;
        }

        private static long swapByteOrder(long value) {
            // Working on ulong makes the right shifts logical, so the bits shifted in are zeros.
            ulong v = (ulong)value;
            ulong result = (ulong)(((v >> 56) & 0xff) | ((v >> 40) & 0xff00) | ((v >> 24) & 0xff0000) | ((v >> 8) & 0xff000000) | ((v << 8) & 0xff00000000) | ((v << 24) & 0xff0000000000) | ((v << 40) & 0xff000000000000) | ((v << 56) & 0xff00000000000000));
            return (long)result;
        }

        private static ushort swapByteOrder(ushort value) {
            return (ushort)(((value >> 8) & 0xff) | ((value << 8) & 0xff00));
        }

        private static uint swapByteOrder(uint value) {
            uint result = ((value >> 24) & 0xff) | ((value >> 8) & 0xff00) | ((value << 8) & 0xff0000) | ((value << 24) & 0xff000000);
            return result;
        }

        private static double swapByteOrder(double value) {
            byte[] data = BitConverter.GetBytes(value);
            // GetBytes returns the bytes in host order, and reversing all eight and reading them
            // back gives the swapped value.
            Array.Reverse(data, 0, data.Length);
            return BitConverter.ToDouble(data, 0);
        }
    }
}
