using System.Text;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Network.Util
{
    public static class BytePacker
    {
        /// <summary>
        /// Pack a short value and returns the next index in the array to write to.
        /// </summary>
        /// <param name="p_bytes">byte[] array (cast from struct)</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">value to be packed</param>
        /// <returns>next index in the array to pack</returns>
        public static int PackShort(byte[] p_bytes, int p_startIdx, ushort p_value)
        {
            p_bytes[p_startIdx++] = (byte)((p_value >> 0) & 255);
            p_bytes[p_startIdx++] = (byte)((p_value >> 8) & 255);

            return p_startIdx;
        }
        /// <summary>
        /// Unpack a short value and returns the next index in the array to read from.
        /// </summary>
        /// <param name="p_bytes">byte[] array (cast from struct)</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">value to be unpacked</param>
        /// <returns>next index in the array to unpack</returns>
        public static int UnpackShort(byte[] p_bytes, int p_startIdx, out ushort p_value)
        {
            byte a = p_bytes[p_startIdx++];
            byte b = p_bytes[p_startIdx++];

            p_value = (ushort)((a << 0) | (b << 8));

            return p_startIdx;
        }
        /// <summary>
        /// Pack a 24-bit uint value and returns the next index in the array to write to.
        /// </summary>
        /// <param name="p_bytes">byte[] array (cast from struct)</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">value to be packed</param>
        /// <returns>next index in the array to pack</returns>
        public static int PackSemiInt(this byte[] p_bytes, int p_startIdx, uint p_value)
        {
            p_bytes[p_startIdx++] = (byte)((p_value >> 0) & 255);
            p_bytes[p_startIdx++] = (byte)((p_value >> 8) & 255);
            p_bytes[p_startIdx++] = (byte)((p_value >> 16) & 255);

            return p_startIdx;
        }
        /// <summary>
        /// Unpack a 24-bit uint value and returns the next index in the array to write to.
        /// </summary>
        /// <param name="p_bytes">byte[] array (cast from struct)</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">value to be packed</param>
        /// <returns>next index in the array to pack</returns>
        public static int UnpackSemiInt(this byte[] p_bytes, int p_startIdx, out uint p_value)
        {
            byte a = p_bytes[p_startIdx++];
            byte b = p_bytes[p_startIdx++];
            byte c = p_bytes[p_startIdx++];

            p_value = (uint)((a << 0) | (b << 8) | (c << 16));

            return p_startIdx;
        }
        /// <summary>
        /// Pack an int value and returns the next index in the array to write to.
        /// </summary>
        /// <param name="p_bytes">byte[] array (cast from struct)</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">value to be packed</param>
        /// <returns>next index in the array to pack</returns>
        public static int PackInt(this byte[] p_bytes, int p_startIdx, uint p_value)
        {
            p_startIdx = PackShort(p_bytes, p_startIdx, (ushort)((p_value >> 0) & 0xffff));
            p_startIdx = PackShort(p_bytes, p_startIdx, (ushort)((p_value >> 16) & 0xffff));

            return p_startIdx;
        }
        /// <summary>
        /// Unpack an int value and returns the next index in the array to read from.
        /// </summary>
        /// <param name="p_bytes">byte[] array (cast from struct)</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">value to be unpacked</param>
        /// <returns>next index in the array to unpack</returns>
        public static int UnpackInt(this byte[] p_bytes, int p_startIdx, out uint p_value)
        {
            ushort a, b;
            p_startIdx = UnpackShort(p_bytes, p_startIdx, out a);
            p_startIdx = UnpackShort(p_bytes, p_startIdx, out b);

            p_value = (uint)((a << 0) | (b << 16));

            return p_startIdx;
        }
        /// <summary>
        /// Pack a long value and returns the next index in the array to write to.
        /// </summary>
        /// <param name="p_bytes">byte[] array (cast from struct)</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">value to be packed</param>
        /// <returns>next index in the array to pack</returns>
        public static int PackLong(byte[] p_bytes, int p_startIdx, ulong p_value)
        {
            p_startIdx = PackInt(p_bytes, p_startIdx, (uint)((p_value >> 0) & 0xffffffff));
            p_startIdx = PackInt(p_bytes, p_startIdx, (uint)((p_value >> 32) & 0xffffffff));

            return p_startIdx;
        }
        /// <summary>
        /// Unpack a long value and returns the next index in the array to read from.
        /// </summary>
        /// <param name="p_bytes">byte[] array (cast from struct)</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">value to be unpacked</param>
        /// <returns>next index in the array to unpack</returns>
        public static int UnpackLong(byte[] p_bytes, int p_startIdx, out ulong p_value)
        {
            uint a, b;
            p_startIdx = UnpackInt(p_bytes, p_startIdx, out a);
            p_startIdx = UnpackInt(p_bytes, p_startIdx, out b);

            p_value = (ulong)a | ((ulong)b << 32);

            return p_startIdx;
        }
        /// <summary>
        /// Pack a uint value (child-based) and returns the next index in the array to write to.
        /// </summary>
        /// <param name="p_bytes">byte[] array (cast from struct)</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">value to be packed</param>
        /// <returns>next index in the array to pack</returns>
        public static int PackVarInt(byte[] p_bytes, int p_startIdx, uint p_value)
        {
            int i;

            for (i = 0; i < 5; i++)
            {
                byte b = (byte)(p_value & 0x7f);

                p_value >>= 7;

                if (p_value != 0) {
                    b |= 0x80; // remaining bits!
                }

                p_bytes[p_startIdx++] = b;

                if (p_value == 0)
                    break;
            }

            if (i == 5) {
                Debug.LogWarning("[BytePacker::PackVarInt] Number seems to be too big. Something probably went wrong...");
            }

            return p_startIdx;
        }

        /// <summary>
        /// Unpack a uint value (child-based) and returns the next index in the array to read from.
        /// </summary>
        /// <param name="p_bytes">byte[] array (cast from struct)</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">value to be unpacked</param>
        /// <returns>next index in the array to unpack</returns>
        public static int UnpackVarInt(byte[] p_bytes, int p_startIdx, out uint p_value)
        {
            p_value = 0;
            int i;

            for (i = 0; i < 5; i++)
            {
                uint b = p_bytes[p_startIdx++];
                p_value |= (uint)((b & 0x7f) << (7 * i));

                if ((b & 0x80) == 0)
                    break;
            }

            if (i == 5) {
			Debug.LogWarning("[BytePacker::UnpackVarInt] Number seems to be too big. Something probably went wrong...");
		}

            return p_startIdx;
        }

        /// <summary>
        /// Pack long value and returns the next index in the array to write to, given number of bits.
        /// </summary>
        /// <param name="p_bytes">byte[] array (cast from struct)</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">value to be packed</param>
        /// <param name="p_numBytes">bytes to use for the value</param>
        /// <returns>next index in the array to pack</returns>
        public static int PackFixedLong(byte[] p_bytes, int p_startIdx, ulong p_value, int p_numBytes)
        {
            for (int i = 0; i < p_numBytes; i++)
            {
                p_bytes[p_startIdx++] = (byte)(p_value & 0xff);

                p_value >>= 8;
            }

            return p_startIdx;
        }

        /// <summary>
        /// Unpack long value and returns the next index in the array to read from, given number of bits.
        /// </summary>
        /// <param name="p_bytes">byte[] array (cast from struct)</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">value to be unpacked</param>
        /// <param name="p_numBytes">bytes to use for the value</param>
        /// <returns>next index in the array to unpack</returns>
        public static int UnpackFixedLong(byte[] p_bytes, int p_startIdx, out ulong p_value, int p_numBytes)
        {
            p_value = 0;

            for (int i = 0; i < p_numBytes; i++) {
                p_value |= (ulong)((ulong)p_bytes[p_startIdx++] << (8 * i));
            }

            return p_startIdx;
        }

        #region VECTOR PACKING HELPERS
        /// <summary>
        /// Converts a float to a fixed-range integer.
        /// </summary>
        /// <param name="p_num">The number that will be converted.</param>
        /// <param name="p_fixedRange">The range within that float will be converted. (= 2 ^ bits)</param>
        /// <param name="p_minValue">Min value of float range.</param>
        /// <param name="p_maxValue">Max value of float range.</param>
        private static uint FloatToFixed(float p_num, int p_fixedRange, float p_minValue, float p_maxValue)
        {
            return (uint)Mathf.RoundToInt(Mathf.Clamp01((p_num - p_minValue) / (p_maxValue - p_minValue)) * (p_fixedRange - 1));
        }

        /// <summary>
        /// Converts a fixed-range integer to a float.
        /// </summary>
        /// <param name="p_num">The number that will be converted.</param>
        /// <param name="p_fixedRange">The range within that integer was be converted. (= 2 ^ bits)</param>
        /// <param name="p_minValue">Min value of integer range.</param>
        /// <param name="p_maxValue">Max value of integer range.</param>
        private static float FixedToFloat(uint p_num, int p_fixedRange, float p_minValue, float p_maxValue)
        {
            if (p_fixedRange <= 1) {
                return p_minValue;
            }

            return (float)p_num / (p_fixedRange - 1) * (p_maxValue - p_minValue) + p_minValue;
        }

        /// <summary>
        /// Encode direction to a 24-bit uint.
        /// </summary>
        /// <param name="p_value">Normalized vector.</param>
        /// <param name="p_precisionX">Number of bits to be used for the X axis.</param>
        /// <param name="p_precisionY">Number of bits to be used for the Y axis</param>
        /// <returns></returns>
        public static uint EncodeDirectionWithPrecision(Vector3 p_value, int p_precisionX, int p_precisionY)
        {
            int fixedRangeX = (1 << p_precisionX);
            int fixedRangeY = (1 << p_precisionY);

            var tmpVector = p_value;
            tmpVector.y = 0;

            float longAngle = Vector3.Angle(Vector3.forward, tmpVector);

            if (tmpVector.x < 0) {
                longAngle = -longAngle;
            }

            float latAngle = Mathf.Abs(90f - Vector3.Angle(Vector3.up, p_value));

            if (p_value.y > 0) {
                latAngle = -latAngle;
            }

            uint packedAngleX = FloatToFixed(latAngle, fixedRangeX, -90, 90);
            uint packedAngleY = FloatToFixed(longAngle, fixedRangeY, -180, 180);

            uint packed = (packedAngleX << p_precisionY) | packedAngleY;

            return packed;
        }

        /// <summary>
        /// Decode a 24-bit uint to a direction.
        /// </summary>
        /// <param name="p_packed"></param>
        /// <param name="p_precisionX"></param>
        /// <param name="p_precisionY"></param>
        /// <returns></returns>
        public static Vector3 DecodeDirectionWithPrecision(uint p_packed, int p_precisionX, int p_precisionY)
        {
            int fixedRangeX = (1 << p_precisionX);
            int fixedRangeY = (1 << p_precisionY);

            float angleX = FixedToFloat((uint)((p_packed >> p_precisionY) & (fixedRangeX - 1)), fixedRangeX, -90, 90);
            float angleY = FixedToFloat((uint)((p_packed >> 0) & (fixedRangeY - 1)), fixedRangeY, -180, 180);

            Quaternion quatX = Quaternion.AngleAxis(angleY, Vector3.up);
            Quaternion quatY = Quaternion.AngleAxis(angleX, Vector3.right);

            return quatX * quatY * Vector3.forward;
        }
        #endregion

        #region PACK NUMBER
        /// <summary>
        /// Pack a small (8-bits) float and returns the next index in the array to write to.
        /// </summary>
        /// <param name="p_bytes">byte[] array (cast from struct)</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">value to be packed</param>
        /// <returns>next index in the array to pack</returns>
        public static int PackSmallFloat(this byte[] p_bytes, int p_startIdx, float p_value, float minValue, float maxValue)
        {
            p_bytes[p_startIdx++] = (byte)FloatToFixed(p_value, 255, minValue, maxValue);

            return p_startIdx;
        }
        /// <summary>
        /// Unpack a small (8-bits) float and returns the next index in the array to read from.
        /// </summary>
        /// <param name="p_bytes">byte[] array (cast from struct)</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">value to be unpacked</param>
        /// <returns>next index in the array to unpack</returns>
        public static int UnpackSmallFloat(this byte[] p_bytes, int p_startIdx, out float p_value, float minValue, float maxValue)
        {
            p_value = FixedToFloat(p_bytes[p_startIdx++], 255, minValue, maxValue);

            return p_startIdx;
        }
        /// <summary>
        /// Pack a float and returns the next index in the array to write to.
        /// </summary>
        /// <param name="p_bytes">byte[] array (cast from struct)</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">value to be packed</param>
        /// <returns>next index in the array to pack</returns>
        public static int PackFloat(this byte[] p_bytes, int p_startIdx, float p_value, float minValue, float maxValue)
        {
            p_startIdx = PackShort(p_bytes, p_startIdx, (ushort)FloatToFixed(p_value, 65535, minValue, maxValue));

            return p_startIdx;
        }
        /// <summary>
        /// Unpack a float and returns the next index in the array to read from.
        /// </summary>
        /// <param name="p_bytes">byte[] array (cast from struct)</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">value to be unpacked</param>
        /// <returns>next index in the array to unpack</returns>
        public static int UnpackFloat(this byte[] p_bytes, int p_startIdx, out float p_value, float minValue, float maxValue)
        {
            ushort a;

            p_startIdx = UnpackShort(p_bytes, p_startIdx, out a);

            p_value = FixedToFloat(a, 65535, minValue, maxValue);

            return p_startIdx;
        }
        #endregion

        #region PACK VECTOR3
        public static int PackLargePoint(byte[] p_bytes, int p_startIdx, Vector3 p_value, Vector3 minValue, Vector3 maxValue)
        {
            return PackPoint(p_bytes, p_startIdx, p_value, minValue, maxValue, 6);
        }

        public static int UnpackLargePoint(byte[] p_bytes, int p_startIdx, out Vector3 p_value, Vector3 minValue, Vector3 maxValue)
        {
            return UnpackPoint(p_bytes, p_startIdx, out p_value, minValue, maxValue, 6);
        }

        public static int PackMediumPoint(byte[] p_bytes, int p_startIdx, Vector3 p_value, Vector3 minValue, Vector3 maxValue)
        {
            return PackPoint(p_bytes, p_startIdx, p_value, minValue, maxValue, 4);
        }

        public static int UnpackMediumPoint(byte[] p_bytes, int p_startIdx, out Vector3 p_value, Vector3 minValue, Vector3 maxValue)
        {
            return UnpackPoint(p_bytes, p_startIdx, out p_value, minValue, maxValue, 4);
        }

        public static int PackSmallPoint(byte[] p_bytes, int p_startIdx, Vector3 p_value, Vector3 minValue, Vector3 maxValue)
        {
            return PackPoint(p_bytes, p_startIdx, p_value, minValue, maxValue, 3);
        }

        public static int UnpackSmallPoint(byte[] p_bytes, int p_startIdx, out Vector3 p_value, Vector3 minValue, Vector3 maxValue)
        {
            return UnpackPoint(p_bytes, p_startIdx, out p_value, minValue, maxValue, 3);
        }

        /// <summary>
        /// Pack a point (Vector3).
        /// </summary>
        /// <param name="p_bytes">byte[] array (cast from struct)</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">Value to be packed</param>
        /// <param name="minValue">Minimum value for packing precision</param>
        /// <param name="maxValue">Maximum value for packing precision</param>
        /// <returns>next index in the array to pack</returns>
        public static int PackPoint(byte[] p_bytes, int p_startIdx, Vector3 p_value, Vector3 minValue, Vector3 maxValue, int p_numBytes)
        {
            int packSize = 8 * p_numBytes;
            int bitsPerValue = Mathf.CeilToInt((packSize / 3f));
            int lastBitsPerValue = packSize - (2 * bitsPerValue);

            return PackPoint(p_bytes, p_startIdx, p_value, minValue, maxValue, bitsPerValue, lastBitsPerValue, bitsPerValue);
        }

        /// <summary>
        /// Unpack a point (Vector3).
        /// </summary>
        /// <param name="p_bytes">byte[] array (cast from struct)</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">Value to be packed, or decoded</param>
        /// <param name="minValue">Minimum value for packing precision</param>
        /// <param name="maxValue">Maximum value for packing precision</param>
        /// <returns>next index in the array to pack</returns>
        public static int UnpackPoint(byte[] p_bytes, int p_startIdx, out Vector3 p_value, Vector3 minValue, Vector3 maxValue, int p_numBytes)
        {
            int packSize = 8 * p_numBytes;
            int bitsPerValue = Mathf.CeilToInt((packSize / 3f));
            int lastBitsPerValue = packSize - (2 * bitsPerValue);

            return UnpackPoint(p_bytes, p_startIdx, out p_value, minValue, maxValue, bitsPerValue, lastBitsPerValue, bitsPerValue);
        }

        /// <summary>
        /// Pack a Vector3 with a custom number of bits per axis
        /// </summary>
        /// <param name="p_bytes">byte[] array (cast from struct)</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value"></param>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        /// <param name="p_bitsX">Number of bits for X axis</param>
        /// <param name="p_bitsY">Number of bits for Y axis</param>
        /// <param name="p_bitsZ">Number of bits for Z axis</param>
        /// <param name="p_clamp"></param>
        /// <returns></returns>
        public static int PackPoint(this byte[] p_bytes, int p_startIdx, Vector3 p_value, Vector3 minValue, Vector3 maxValue, int p_bitsX, int p_bitsY, int p_bitsZ, bool p_clamp = true)
        {
            int precisionX = (1 << p_bitsX);
            int precisionY = (1 << p_bitsY);
            int precisionZ = (1 << p_bitsZ);

            if (p_clamp)
            {
                p_value = ClampVector(p_value, minValue, maxValue);
            }

            ulong fixedX = FloatToFixed(p_value.x, precisionX, minValue.x, maxValue.x);
            ulong fixedY = FloatToFixed(p_value.y, precisionY, minValue.y, maxValue.y);
            ulong fixedZ = FloatToFixed(p_value.z, precisionZ, minValue.z, maxValue.z);

            ulong packed = (fixedX << (p_bitsY + p_bitsZ)) | (fixedY << p_bitsZ) | fixedZ;

            int packSize = Mathf.CeilToInt((p_bitsX + p_bitsY + p_bitsZ) / 8f);

            return PackFixedLong(p_bytes, p_startIdx, packed, packSize);
        }

        /// <summary>
        /// Unpack a Vector3 with a custom number of bits per axis
        /// </summary>
        /// <param name="p_bytes">byte[] array (cast from struct)</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value"></param>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        /// <param name="p_bitsX">Number of bits for X axis</param>
        /// <param name="p_bitsY">Number of bits for Y axis</param>
        /// <param name="p_bitsZ">Number of bits for Z axis</param>
        /// <returns></returns>
        public static int UnpackPoint(this byte[] p_bytes, int p_startIdx, out Vector3 p_value, Vector3 minValue, Vector3 maxValue, int p_bitsX, int p_bitsY, int p_bitsZ)
        {
            int precisionX = (1 << p_bitsX);
            int precisionY = (1 << p_bitsY);
            int precisionZ = (1 << p_bitsZ);

            ulong packed;
            int packSize = Mathf.CeilToInt((p_bitsX + p_bitsY + p_bitsZ) / 8f);

            p_startIdx = UnpackFixedLong(p_bytes, p_startIdx, out packed, packSize);

            uint fixedZ = (uint)((long)packed & (precisionZ - 1));
            packed >>= p_bitsZ;
            uint fixedY = (uint)((long)packed & (precisionY - 1));
            packed >>= p_bitsY;
            uint fixedX = (uint)((long)packed & (precisionX - 1));

            p_value.x = FixedToFloat(fixedX, precisionX, minValue.x, maxValue.x);
            p_value.y = FixedToFloat(fixedY, precisionY, minValue.y, maxValue.y);
            p_value.z = FixedToFloat(fixedZ, precisionZ, minValue.z, maxValue.z);

            return p_startIdx;
        }
        #endregion

        #region PACK DIRECTION
        /// <summary>
        /// Pack a direction (Vector3) to save space. Returns the next index in the array to write to.
        /// </summary>
        /// <param name="p_bytes">byte[] array (cast from struct)</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">value to be packed</param>
        /// <param name="normalized">true if the value is already normalized</param>
        /// <remarks>
        /// Inpired on Valve's Networking Entities http://developer.valvesoftware.com/wiki/Networking_Entities
        /// </remarks>
        /// <returns>next index in the array to pack</returns>
        public static int PackDirection(byte[] p_bytes, int p_startIdx, Vector3 p_value, bool normalized)
        {
            if (normalized) {
                return PackDirection(p_bytes, p_startIdx, p_value);
            } else {
                return PackDirection(p_bytes, p_startIdx, p_value.normalized);
            }
        }

        /// <summary>
        /// Pack a direction (Vector3) to save space. Returns the next index in the array to write to.
        /// </summary>
        /// <param name="p_bytes">byte[] array (cast from struct)</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">value to be packed</param>
        /// <remarks>
        /// Inpired on Valve's Networking Entities http://developer.valvesoftware.com/wiki/Networking_Entities
        /// </remarks>
        /// <returns>next index in the array to pack</returns>
        public static int PackDirection(byte[] p_bytes, int p_startIdx, Vector3 p_value)
        {
            uint value = EncodeDirectionWithPrecision(p_value, 12, 12);

            p_startIdx = PackSemiInt(p_bytes, p_startIdx, value);

            return p_startIdx;
        }

        /// <summary>
        /// Unpack a direction (Vector3) from a packed direction. Returns the next index in the array to process it.
        /// </summary>
        /// <param name="p_bytes">byte[] array (cast from struct)</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">value to be unpacked</param>
        /// <remarks>
        /// Inpired on Valve's Networking Entities http://developer.valvesoftware.com/wiki/Networking_Entities
        /// </remarks>
        /// <returns>next index in the array to pack</returns>
        public static int UnpackDirection(byte[] p_bytes, int p_startIdx, out Vector3 p_value)
        {
            uint value;

            p_startIdx = UnpackSemiInt(p_bytes, p_startIdx, out value);

            p_value = DecodeDirectionWithPrecision(value, 12, 12);

            return p_startIdx;
        }

        /// <summary>
        /// Pack a direction (Vector3) to save space. Returns the next index in the array to write to.
        /// Uses 2 bytes. Compressess along the X and Y axis.
        /// </summary>
        /// <param name="p_bytes">byte[] array (cast from struct)</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">value to be packed</param>
        /// <remarks>
        /// Inpired on Valve's Networking Entities http://developer.valvesoftware.com/wiki/Networking_Entities
        /// </remarks>
        /// <returns>next index in the array to pack</returns>
        public static int PackMediumDirection(byte[] p_bytes, int p_startIdx, Vector3 p_value)
        {
            ushort value = (ushort)EncodeDirectionWithPrecision(p_value, 7, 9);

            p_startIdx = PackShort(p_bytes, p_startIdx, value);

            return p_startIdx;
        }

        /// <summary>
        /// Unpack a direction (Vector3) from a packed direction. Returns the next index in the array to process it.
        /// Uses 2 bytes. Compressess along the X and Y axis.
        /// </summary>
        /// <param name="p_bytes">byte[] array (cast from struct)</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">value to be unpacked</param>
        /// <remarks>
        /// Inpired on Valve's Networking Entities http://developer.valvesoftware.com/wiki/Networking_Entities
        /// </remarks>
        /// <returns>next index in the array to pack</returns>
        public static int UnpackMediumDirection(byte[] p_bytes, int p_startIdx, out Vector3 p_value)
        {
            ushort value;

            p_startIdx = UnpackShort(p_bytes, p_startIdx, out value);

            p_value = DecodeDirectionWithPrecision(value, 7, 9);

            return p_startIdx;
        }
        #endregion

        #region VECTOR3
        /// <summary>
        /// Pack a Vector3 value into a byte array. Suitable for sending magnitudes lower than 20.
        /// </summary>
        /// <param name="p_bytes">array to send as a byte array</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">value to be sent</param>
        /// <returns>next index in the array to process</returns>
        public static int PackSmallVector3(byte[] p_bytes, int p_startIdx, Vector3 p_value, Vector3 minValue, Vector3 maxValue)
        {
            p_startIdx = PackMediumDirection(p_bytes, p_startIdx, p_value);
            p_startIdx = PackSmallFloat(p_bytes, p_startIdx, p_value.magnitude, minValue.magnitude, maxValue.magnitude);

            return p_startIdx;
        }

        /// <summary>
        /// Unpack a Vector3 value from a byte array. Suitable for magnitudes lower than 20.
        /// </summary>
        /// <param name="p_bytes">array to send as a byte array</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">value to be sent</param>
        /// <returns>next index in the array to process</returns>
        public static int UnpackSmallVector3(byte[] p_bytes, int p_startIdx, out Vector3 p_value, Vector3 minValue, Vector3 maxValue)
        {
            p_startIdx = UnpackMediumDirection(p_bytes, p_startIdx, out p_value);

            float mag;
            p_startIdx = UnpackSmallFloat(p_bytes, p_startIdx, out mag, minValue.magnitude, maxValue.magnitude);

            p_value = p_value * mag;

            return p_startIdx;
        }

        /// <summary>
        /// Pack a Vector3 value into a byte array. Suitable for sending magnitudes lower than 350.
        /// </summary>
        /// <param name="p_bytes">array to send as a byte array</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">value to be sent</param>
        /// <returns>next index in the array to process</returns>
        public static int PackVector3(this byte[] p_bytes, int p_startIdx, Vector3 p_value, Vector3 minValue, Vector3 maxValue)
        {
            p_startIdx = PackDirection(p_bytes, p_startIdx, p_value);
            p_startIdx = PackFloat(p_bytes, p_startIdx, p_value.magnitude, minValue.magnitude, maxValue.magnitude);

            return p_startIdx;
        }

        /// <summary>
        /// Unpack a Vector3 value from a byte array. Suitable for magnitudes lower than 350.
        /// </summary>
        /// <param name="p_bytes">array to send as a byte array</param>
        /// <param name="p_startIdx">index to start packing in the array</param>
        /// <param name="p_value">value to be sent</param>
        /// <returns>next index in the array to process</returns>
        public static int UnpackVector3(this byte[] p_bytes, int p_startIdx, out Vector3 p_value, Vector3 minValue, Vector3 maxValue)
        {
            p_startIdx = UnpackDirection(p_bytes, p_startIdx, out p_value);

            float mag;
            p_startIdx = UnpackFloat(p_bytes, p_startIdx, out mag, minValue.magnitude, maxValue.magnitude);

            p_value = p_value * mag;

            return p_startIdx;
        }
        #endregion

        public static string ByteToString(byte b)
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 7; i >= 0; i--)
            {
                sb.Append(((b >> i) & 1) == 1 ? "1" : "0");
                if (i == 4) {
                    sb.Append(" ");
                }
            }

            return sb.ToString();
        }

        private static Vector3 ClampVector(Vector3 p_vector, Vector3 p_min, Vector3 p_max)
        {
            return new Vector3(
                Mathf.Clamp(p_vector.x, p_min.x, p_max.x),
                Mathf.Clamp(p_vector.y, p_min.y, p_max.y),
                Mathf.Clamp(p_vector.z, p_min.z, p_max.z)
            );
        }
    }
}
