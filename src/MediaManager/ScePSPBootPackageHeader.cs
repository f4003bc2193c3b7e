namespace MediaManager
{
    /// <summary>
    /// The header of a game boot package (.pbp): its magic, version and the file offsets of the
    /// parts that follow it (param.sfo, icons, pictures, sound, boot program and data).
    /// </summary>
    public struct ScePSPBootPackageHeader
    {
        public uint magic;
        public uint version;
        public uint param_sfo_offset;
        public uint icon0_offset;
        public uint icon1_offset;
        public uint pic0_offset;
        public uint pic1_offset;
        public uint snd0_offset;
        public uint boot_pg_offset;
        public uint pg_data_offset;
    }
}
