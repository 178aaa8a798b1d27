namespace Talvoto.BeatMyTeam.Mobile.Droid
{
    public partial class Resource
    {
        public partial class Mipmap
        {
            public const int ic_stat_ic_stat_bmt = 0x7f0d0000;
            public const int ic_stat_ic_stat_bmt_notification = 0x7f0d0001;
        }
    }
}
