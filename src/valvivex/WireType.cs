namespace valvivex
{
    //see https://developers.google.com/protocol-buffers/docs/encoding
    public enum WireType { None = -1, Varint = 0, Fixed64 = 1, String = 2, StartGroup = 3, EndGroup = 4, Fixed32 = 5, SignedVarint = 8 }
} // namespace valvivex
