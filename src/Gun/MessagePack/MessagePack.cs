using System;
using System.Collections.Generic;

namespace Gun.MessagePack
{
    #region Request
    /// <summary>
    /// 2010消息,请求获取更多配置信息
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class Request2010Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public int ID { get; set; }
        /// <summary>
        /// 发起请求时的前端（究竟是哪个平台）
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public int ConfigID { get; set; }
        /// <summary>
        /// 数据验证码
        /// </summary>
        [ProtoBuf.ProtoMember(111)]
        public string VCode { get; set; }
        /// <summary>
        /// 传输验证码
        /// </summary>
        [ProtoBuf.ProtoMember(120)]
        public string TCode { get; set; }
    }

    /// <summary>
    /// 2011消息,请求玩家参与的活动（趣味模式）信息
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class Request2011Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public int ID { get; set; }
        /// <summary>
        /// 活动（趣味模式）ID
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public int ActivityID { get; set; }
        /// <summary>
        /// 数据验证码
        /// </summary>
        [ProtoBuf.ProtoMember(111)]
        public string VCode { get; set; }
        /// <summary>
        /// 传输验证码
        /// </summary>
        [ProtoBuf.ProtoMember(120)]
        public string TCode { get; set; }
    }

    /// <summary>
    /// 2012消息,请求玩家参加的冲榜赛（趣味模式）的排名数据
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class Request2012Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public int ID { get; set; }
        /// <summary>
        /// 冲榜赛（趣味模式）ID
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public int ActivityID { get; set; }
        /// <summary>
        /// 数据验证码
        /// </summary>
        [ProtoBuf.ProtoMember(111)]
        public string VCode { get; set; }
        /// <summary>
        /// 传输验证码
        /// </summary>
        [ProtoBuf.ProtoMember(120)]
        public string TCode { get; set; }
    }

    /// <summary>
    /// 2013消息,发起请求，更新枪管场对战结果
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Request2013Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public int ID { get; set; }
        /// <summary>
        /// 当前关卡获得的分数
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public int GunStageScore { get; set; }

        /// <summary>
        /// 当前关卡玩家击杀僵尸的数量
        /// </summary>
        [ProtoBuf.ProtoMember(130)]
        public int StageKillNum { get; set; }
        /// <summary>
        /// 当前关卡玩家通过打击僵尸头部输出的伤害
        /// </summary>
        [ProtoBuf.ProtoMember(131)]
        public int StageHeadshotNum { get; set; }
        /// <summary>
        /// 当前关卡玩家自己死亡的次数
        /// </summary>
        [ProtoBuf.ProtoMember(132)]
        public int StageDieNum { get; set; }
        /// <summary>
        /// 当前关卡总计生成的金币数
        /// </summary>
        [ProtoBuf.ProtoMember(133)]
        public int StageCoinNum { get; set; }
        /// <summary>
        /// 当前关卡玩家手动剿灭的次数
        /// </summary>
        [ProtoBuf.ProtoMember(134)]
        public int StageEagleNum { get; set; }
        /// <summary>
        /// 当前关卡生成的BOSS数量
        /// </summary>
        [ProtoBuf.ProtoMember(135)]
        public int StageBossNum { get; set; }
        /// <summary>
        /// 当前关卡生成的道具数量
        /// </summary>
        [ProtoBuf.ProtoMember(136)]
        public int StageItemNum { get; set; }
        /// <summary>
        /// 当前关卡被玩家投雷炸死的数量
        /// </summary>
        [ProtoBuf.ProtoMember(137)]
        public int StageGrenadaNum { get; set; }
        /// <summary>
        /// 当前关卡被玩家导弹炸死的数量
        /// </summary>
        [ProtoBuf.ProtoMember(138)]
        public int StageMissileNum { get; set; }
        /// <summary>
        /// 当前关卡玩家命中的暴击数量
        /// </summary>
        [ProtoBuf.ProtoMember(139)]
        public int StageHeadshotKillNum { get; set; }
        /// <summary>
        /// 当前关卡玩家实际捡到的金币数量（金币是一个个的哦）
        /// </summary>
        [ProtoBuf.ProtoMember(140)]
        public int StageCoinCollectedNum { get; set; }

        /// <summary>
        /// 数据验证码
        /// </summary>
        [ProtoBuf.ProtoMember(111)]
        public string VCode { get; set; }
        /// <summary>
        /// 传输验证码
        /// </summary>
        [ProtoBuf.ProtoMember(120)]
        public string TCode { get; set; }
    }

    /// <summary>
    /// 2014消息,发起请求，签到（趣味模式）
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Request2014Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public int ID { get; set; }
        /// <summary>
        /// 数据验证码
        /// </summary>
        [ProtoBuf.ProtoMember(111)]
        public string VCode { get; set; }
        /// <summary>
        /// 传输验证码
        /// </summary>
        [ProtoBuf.ProtoMember(120)]
        public string TCode { get; set; }
    }

    /// <summary>
    /// 2015消息,发起请求，领取签到（趣味模式）奖励
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Request2015Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public int ID { get; set; }
        /// <summary>
        /// 数据验证码
        /// </summary>
        [ProtoBuf.ProtoMember(111)]
        public string VCode { get; set; }
        /// <summary>
        /// 传输验证码
        /// </summary>
        [ProtoBuf.ProtoMember(120)]
        public string TCode { get; set; }
    }

    /// <summary>
    /// 2016消息,汇报排位场比赛数据（非强制）
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Request2016Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public int ID { get; set; }
        /// <summary>
        /// 当前关卡排位场得分
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public int GunStageScore { get; set; }
        /// <summary>
        /// 当前关卡玩家军衔
        /// </summary>
        [ProtoBuf.ProtoMember(104)]
        public int MulitaryRank { get; set; }
        /// <summary>
        /// 数据验证码
        /// </summary>
        [ProtoBuf.ProtoMember(111)]
        public string VCode { get; set; }
        /// <summary>
        /// 传输验证码
        /// </summary>
        [ProtoBuf.ProtoMember(120)]
        public string TCode { get; set; }
    }

    /// <summary>
    /// 2017消息,发起请求, 一键分享（趣味模式）
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Request2017Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public int ID { get; set; }
        /// <summary>
        /// 数据验证码
        /// </summary>
        [ProtoBuf.ProtoMember(111)]
        public string VCode { get; set; }
        /// <summary>
        /// 传输验证码
        /// </summary>
        [ProtoBuf.ProtoMember(120)]
        public string TCode { get; set; }
    }

    /// <summary>
    /// 2018消息
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Request2018Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public int ID { get; set; }
        /// <summary>
        /// 活动ID
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public int ActivityID { get; set; }
        /// <summary>
        /// 手机号码
        /// </summary>
        [ProtoBuf.ProtoMember(104)]
        public string PhoneNum { get; set; }
        /// <summary>
        /// 数据验证码
        /// </summary>
        [ProtoBuf.ProtoMember(111)]
        public string VCode { get; set; }
        /// <summary>
        /// 传输验证码
        /// </summary>
        [ProtoBuf.ProtoMember(120)]
        public string TCode { get; set; }
    }

    /// <summary>
    /// 2019消息
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Request2019Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public int ID { get; set; }
        /// <summary>
        /// 活动ID
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public int ActivityID { get; set; }
        /// <summary>
        /// 手机号码
        /// </summary>
        [ProtoBuf.ProtoMember(104)]
        public string PhoneNum { get; set; }
        /// <summary>
        /// 数据验证码
        /// </summary>
        [ProtoBuf.ProtoMember(111)]
        public string VCode { get; set; }
        /// <summary>
        /// 传输验证码
        /// </summary>
        [ProtoBuf.ProtoMember(120)]
        public string TCode { get; set; }
    }

    /// <summary>
    /// 2020消息
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Request2020Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public int ID { get; set; }
        /// <summary>
        /// 支付单号
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public string OrderKey { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        [ProtoBuf.ProtoMember(104)]
        public float Price { get; set; }
        /// <summary>
        /// 是否支付成功
        /// </summary>
        [ProtoBuf.ProtoMember(105)]
        public bool Succeed { get; set; }

        /// <summary>
        /// ProductID travels at tag 106, between Succeed at 105 and VCode at 111. Every field in
        /// this file is matched by its tag number, not by its name or its place in the class.
        /// Renaming the property is harmless, but renumbering it breaks decoding on whichever side
        /// was not rebuilt. Price is a float, so a fractional amount may not round-trip exactly as
        /// typed: 0.1 is stored as the nearest single-precision value.
        /// </summary>
        [ProtoBuf.ProtoMember(106)]
        public string ProductID { get; set; }
        /// <summary>
        /// 数据验证码
        /// </summary>
        [ProtoBuf.ProtoMember(111)]
        public string VCode { get; set; }
        /// <summary>
        /// 传输验证码
        /// </summary>
        [ProtoBuf.ProtoMember(120)]
        public string TCode { get; set; }
    }

    /// <summary>
    /// 2021消息
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Request2021Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public int ID { get; set; }
        /// <summary>
        /// 数据验证码
        /// </summary>
        [ProtoBuf.ProtoMember(111)]
        public string VCode { get; set; }
        /// <summary>
        /// 传输验证码
        /// </summary>
        [ProtoBuf.ProtoMember(120)]
        public string TCode { get; set; }
    }

	/// <summary>
    /// 5005消息,以礼包码换取道具（常规模式）
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Request5005Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public int ID { get; set; }
        /// <summary>
        /// 礼包码
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public string GiftCode { get; set; }
        /// <summary>
        /// 数据验证码
        /// </summary>
        [ProtoBuf.ProtoMember(111)]
        public string VCode { get; set; }
        /// <summary>
        /// 传输验证码
        /// </summary>
        [ProtoBuf.ProtoMember(120)]
        public string TCode { get; set; }
    }

    /// <summary>
    /// 7001消息,发起请求，提交领取的进阶系统(老版领取任务)（经典模式）
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Request7001Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public int ID { get; set; }
        /// <summary>
        /// 当前Level的任务相关统计信息
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public List<int> levelTaskFinshCount { get; set; }
        /// <summary>
        /// 数据验证码
        /// </summary>
        [ProtoBuf.ProtoMember(111)]
        public string VCode { get; set; }
        /// <summary>
        /// 传输验证码
        /// </summary>
        [ProtoBuf.ProtoMember(120)]
        public string TCode { get; set; }
    }
    #endregion

    #region Response
    /// <summary>
    /// 2001消息，数据包（自动更新数据）
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Response2001Pack
    {
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public int ID { get; set; }
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public string UID { get; set; }
        /// <summary>
        /// 昵称
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public string NickName{ get; set; }

        /// <summary>
        /// 枪管场排行信息
        /// </summary>
        [ProtoBuf.ProtoMember(110)]
        public int GGunStageScoreRankNum { get; set; }
        /// <summary>
        /// 枪管场排行信息
        /// </summary>
        [ProtoBuf.ProtoMember(111)]
        public byte[] GGunStageScoreRankData { get; set; }

        /// <summary>
        /// 总计充值人民币
        /// </summary>
        [ProtoBuf.ProtoMember(114)]
        public float RechargedValue { get; set; }

        /// <summary>
        /// 更新数据的时间间隔（小于该时间内不会继续更新）
        /// </summary>
        [ProtoBuf.ProtoMember(115)]
        public float UpdateDataTimeInterval { get; set; }
        /// <summary>
        /// 因为特殊原因导致的重置用户信息的金币费用
        /// </summary>
        [ProtoBuf.ProtoMember(116)]
        public int ModifyUserInfGold { get; set; }
        /// <summary>
        /// 比赛奖励ID
        /// </summary>
        [ProtoBuf.ProtoMember(117)]
        public int RewardID { get; set; }
        /// <summary>
        /// 比自奖励数据
        /// </summary>
        [ProtoBuf.ProtoMember(118)]
        public byte[] RewardBinaryData { get; set; }
        /// <summary>
        /// 是否可以排名奖励
        /// </summary>
        [ProtoBuf.ProtoMember(119)]
        public bool CanRankReward { get; set; }
        /// <summary>
        /// 国服可以参加的趣味模式ID(-1表示无)
        /// </summary>
        [ProtoBuf.ProtoMember(120)]
        public int NationalActivityID{ get; set; }
        /// <summary>
        /// 精英场可以参加的趣味模式ID(-1表示无)
        /// </summary>
        [ProtoBuf.ProtoMember(121)]
        public int EliteActivityID{ get; set; }
        /// <summary>
        /// 上次分享的时间
        /// </summary>
        [ProtoBuf.ProtoMember(122)]
        public long LastShareTime{ get; set; }

        /// <summary>
        /// TokenCode is the only string in this pack above the 12x range, at tag 130. protobuf-net
        /// leaves a null string out of the message entirely. The reader then sees null, not an
        /// empty string, so a missing token and an unset one look the same.
        /// </summary>
        [ProtoBuf.ProtoMember(130)]
        public string TokenCode { get; set; }
    }

    /// <summary>
    /// 2002消息，公告信息
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Response2002Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public int ID { get; set; }
        /// <summary>
        /// 公告字符串消息
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public string AfficheMsg { get; set; }
    }

    /// <summary>
    /// 2003消息,登陆初始化返回的数据，会自动给玩家正确的签到ID和签到的数据，不会出现签到ID越界问题（常规模式）
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Response2003Pack
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public Response2003Pack()
        {
            // protobuf-net runs this constructor before it reads the fields, and it appends
            // repeated items to whatever list is already there. So the list holds exactly the
            // items that arrived on the wire. When none are sent it stays an empty list rather
            // than null, and callers can loop over it without a null check. Response2008Pack
            // carries the same field with no such constructor, so there RewardItems can be null
            // when the server sends no items.
            RewardItems = new List<CheckinRewardItem>();
        }

        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public int ID { get; set; }
        /// <summary>
        /// 签到ID
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public int CheckinID { get; set; }
        /// <summary>
        /// 上次签到时间
        /// </summary>
        [ProtoBuf.ProtoMember(104)]
        public DateTime LastCheckinTime { get; set; }

        /// <summary>
        /// 签到项item
        /// </summary>
        [ProtoBuf.ProtoMember(120)]
        public List<CheckinRewardItem> RewardItems { get; set; }
    }

    /// <summary>
    /// 签到奖励项Item
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class CheckinRewardItem
    {
        /// <summary>
        /// 连续签到天数
        /// </summary>
        [ProtoBuf.ProtoMember(130)]
        public int Day { get; set; }
        /// <summary>
        /// 道具key
        /// </summary>
        [ProtoBuf.ProtoMember(131)]
        public string ItemKey { get; set; }
        /// <summary>
        /// Count is the amount of the ItemKey item granted for this Day. Tags 130 to 132 only need
        /// to be unique inside CheckinRewardItem, because it is written as its own nested message.
        /// Tag 120 in the parent packs does not clash with them. Changing any of these numbers
        /// stops old and new builds from reading each other's reward lists.
        /// </summary>
        [ProtoBuf.ProtoMember(132)]
        public int Count { get; set; }
    }

    /// <summary>
    /// 2004消息,发起完善用户信息的返回消息（常规模式）
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Response2004Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public int ID { get; set; }
        /// <summary>
        /// 昵称
        /// </summary>
        [ProtoBuf.ProtoMember(104)]
        public string NickName { get; set; }
        /// <summary>
        /// 省份名
        /// </summary>
        [ProtoBuf.ProtoMember(105)]
        public string StateName { get; set; }
        /// <summary>
        /// 城市名
        /// </summary>
        [ProtoBuf.ProtoMember(106)]
        public string CityName { get; set; }
        /// <summary>
        /// 已经修改的次数
        /// </summary>
        [ProtoBuf.ProtoMember(107)]
        public int ModifyUserInfTimes { get; set; }
        /// <summary>
        /// 需要/消耗的金额
        /// </summary>
        [ProtoBuf.ProtoMember(108)]
        public int ModifyUserInfoGold { get; set; }
    }

    /// <summary>
    /// 2005消息，完善用户信息操作结束后的返回消息（常规模式）
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Response2005Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public int ID { get; set; }
        /// <summary>
        /// 昵称
        /// </summary>
        [ProtoBuf.ProtoMember(104)]
        public string NickName { get; set; }
        /// <summary>
        /// 省份名
        /// </summary>
        [ProtoBuf.ProtoMember(105)]
        public string StateName { get; set; }
        /// <summary>
        /// 城市名
        /// </summary>
        [ProtoBuf.ProtoMember(106)]
        public string CityName { get; set; }
        /// <summary>
        /// 已经修改的次数
        /// </summary>
        [ProtoBuf.ProtoMember(107)]
        public int ModifyUserInfTimes { get; set; }
    }

    /// <summary>
    /// 2006消息,发起查询玩家枪管场数据数据请求（常规模式）
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Response2006Pack
    {
        /// <summary>
        /// 昵称
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string NickName { get; set; }
        /// <summary>
        /// 省份名
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public string StateName { get; set; }
        /// <summary>
        /// 城市名
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public string CityName { get; set; }

        /// <summary>
        /// 枪管场排行信息
        /// </summary>
        [ProtoBuf.ProtoMember(110)]
        public int GGunStageScoreRankNum { get; set; }
        /// <summary>
        /// 枪管场排行信息
        /// </summary>
        [ProtoBuf.ProtoMember(111)]
        public byte[] GGunStageScoreRankData { get; set; }
    }
    /// <summary>
    /// RankItem is one leaderboard row. Its tags 121 to 127 are numbered separately from the tags
    /// of the packs that surround it. The ID, name and region fields repeat the profile fields of
    /// Response2006Pack, but here they describe the ranked player rather than the requester.
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class RankItem
    {
        /// <summary>
        /// ID is the ranked player's numeric ID, at tag 121. It is not the message ID that the
        /// request and response packs carry under the same property name.
        /// </summary>
        [ProtoBuf.ProtoMember(121)]
        public int ID { get; set; }
        /// <summary>
        /// When this row is written, a null nickname is left out, and it reads back as null rather
        /// than as an empty string.
        /// </summary>
        [ProtoBuf.ProtoMember(122)]
        public string NickName { get; set; }
        /// <summary>
        /// StateName at tag 123 has the same null rule as NickName.
        /// </summary>
        [ProtoBuf.ProtoMember(123)]
        public string StateName { get; set; }
        /// <summary>
        /// CityName at tag 124 has the same null rule as NickName.
        /// </summary>
        [ProtoBuf.ProtoMember(124)]
        public string CityName { get; set; }
        /// <summary>
        /// RankNumber is the row's place on the board. A value of 0 is not written on the wire and
        /// reads back as 0, so a row with no place set is indistinguishable from place 0.
        /// </summary>
        [ProtoBuf.ProtoMember(125)]
        public int RankNumber { get; set; }
        /// <summary>
        /// RankValue is a long, while GunStageScore in the request packs is an int. Narrowing it
        /// back to int for display would overflow once a value passes 2,147,483,647.
        /// </summary>
        [ProtoBuf.ProtoMember(126)]
        public long RankValue { get; set; }
        /// <summary>
        /// MulitaryRank keeps the same spelling as the field in Request2016Pack. Only tag 127
        /// matters on the wire, so the name can be corrected in code without affecting decoding.
        /// </summary>
        [ProtoBuf.ProtoMember(127)]
        public int MulitaryRank { get; set; }
    }

    /// <summary>
    /// 2007消息，小区/分区数据
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Response2007Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public int ID { get; set; }
        /// <summary>
        /// 分区名称
        /// </summary>
        [ProtoBuf.ProtoMember(104)]
        public string RegionName{ get; set; }
        /// <summary>
        /// 服务器地址
        /// </summary>
        [ProtoBuf.ProtoMember(105)]
        public string ServerUrl { get; set; }
        /// <summary>
        /// 小区名前缀
        /// </summary>
        [ProtoBuf.ProtoMember(106)]
        public string RegionHeadChar { get; set; }
        /// <summary>
        /// 自定义数据字段(json)
        /// </summary>
        [ProtoBuf.ProtoMember(107)]
        public string RegionParams { get; set; }
    }

    /// <summary>
    /// 2008返回数据
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Response2008Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public int ID { get; set; }

        /// <summary>
        /// 签到ID
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public int CheckinID { get; set; }
        /// <summary>
        /// 连续训练天数
        /// </summary>
        [ProtoBuf.ProtoMember(104)]
        public int CheckinDays { get; set; }
        /// <summary>
        /// 最近一次登陆时间
        /// </summary>
        [ProtoBuf.ProtoMember(105)]
        public DateTime LastCheckinTime { get; set; }
        /// <summary>
        /// 签到项item
        /// </summary>
        [ProtoBuf.ProtoMember(120)]
        public List<CheckinRewardItem> RewardItems { get; set; }

    }

    /// <summary>
    /// 2009消息,发起请求，玩家领取比赛排名奖励（常规模式）
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Response2009Pack
    {
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public int ID { get; set; }
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public string UID { get; set; }
        /// <summary>
        /// 奖励金币个数
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public int RewardCoin { get; set; }
        /// <summary>
        /// 奖励鹰币个数
        /// </summary>
        [ProtoBuf.ProtoMember(104)]
        public int RewardEagle { get; set; }
        /// <summary>
        /// 是否可以排名奖励
        /// </summary>
        [ProtoBuf.ProtoMember(105)]
        public bool CanRankReward { get; set; }
    }

    /// <summary>
    /// 2010消息,请求获取更多配置信息
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Response2010Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public int ID { get; set; }
        /// <summary>
        /// 当前配置的更新间隔时间
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public float UpdateMiscTimeInterval { get; set; }
        /// <summary>
        /// 发起请求时的前端（究竟是哪个平台）
        /// </summary>
        [ProtoBuf.ProtoMember(104)]
        public int ConfigID { get; set; }
        /// <summary>
        /// MiscData二进制（需要转化为MiscData）
        /// </summary>
        [ProtoBuf.ProtoMember(105)]
        public byte[] BinaryMiscData { get; set; }
    }

    /// <summary>
    /// 2010消息 MiscData
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class GunMiscData
    {
        /// <summary>
        /// 构造
        /// </summary>
        public GunMiscData()
        {
            // The three maps are created here because protobuf-net fills an existing dictionary
            // instead of replacing it. A pack that sends no entries still yields an empty map, so
            // key lookups need no null guard. It also means a map never carries entries left over
            // from a previous object, because each deserialization starts from a fresh
            // GunMiscData.
            BoolMap = new Dictionary<string, bool>();
            // IntMap follows the same rule as BoolMap. An absent key must be handled with
            // TryGetValue, since the indexer throws KeyNotFoundException for a key the server did
            // not send.
            IntMap = new Dictionary<string, int>();
            // FloatMap follows the same rule. A key that is present with the value 0 is different
            // from a key that is missing, which is the one place in this pack where the client can
            // tell "zero" from "not sent".
            FloatMap = new Dictionary<string, float>();
        }

        /// <summary>
        /// f满足系统推荐条件的清理弹夹后掉落道具的概率(0.0 ~ 1.0)
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public float AmmoClipDropProb { get; set; }
        /// <summary>
        /// 定义清理弹夹后是否补充弹夹
        /// </summary>
        [ProtoBuf.ProtoMember(2)]
        public bool ReplenishClip { get; set; }
        /// <summary>
        /// 成功分享后可以获得的金币
        /// </summary>
        [ProtoBuf.ProtoMember(3)]
        public int ShareCoins { get; set; }
        /// <summary>
        /// 趣味盲盒的价格
        /// </summary>
        [ProtoBuf.ProtoMember(4)]
        public int MysteryBoxPrice { get; set; }
        /// <summary>
        /// 抽取趣味盲盒消耗的货币是否为金币
        /// </summary>
        [ProtoBuf.ProtoMember(5)]
        public bool MysteryBoxIsSoftCurrency { get; set; }
        /// <summary>
        /// 是否允许分享刺激模式截图
        /// </summary>
        [ProtoBuf.ProtoMember(6)]
        public bool ShareEnabled { get; set; }
        /// <summary>
        /// 趣味模式场上的障碍物（路障、石堆）是否是自动销毁节点
        /// </summary>
        [ProtoBuf.ProtoMember(7)]
        public bool DestructionAuto { get; set; }
        /// <summary>
        /// 一键分享的推送文案(和SDK确定之后可以弃用，目前丢公共数据包)
        /// </summary>
        [ProtoBuf.ProtoMember(8)]
        public string ShareText { get; set; }
        /// <summary>
        /// 多播字段
        /// </summary>
        [ProtoBuf.ProtoMember(9)]
        public Dictionary<string, bool> BoolMap { get; set; }
        /// <summary>
        /// 多播字段
        /// </summary>
        [ProtoBuf.ProtoMember(10)]
        public Dictionary<string, int> IntMap { get; set; }
        /// <summary>
        /// 多播字段
        /// </summary>
        [ProtoBuf.ProtoMember(11)]
        public Dictionary<string, float> FloatMap { get; set; }

        /// <summary>
        /// iosAppstore上线需要加的判断，审核同意使用就可以直接放弃使用
        /// </summary>
        [ProtoBuf.ProtoMember(12)]
        public bool PurchaseInGame{get;set;}

        /// <summary>
        /// protobuf-net omits a float that equals its default of 0 when writing. On reading, a
        /// missing tag 13 therefore gives 0.0, exactly like an explicit zero. Any code that
        /// multiplies a price by CurrentBuyCurrencyMulti gets 0 when the server leaves the field
        /// out. For example, 100 times 0.0 equals 0.
        /// </summary>
        [ProtoBuf.ProtoMember(13)]
        public float CurrentBuyCurrencyMulti { get; set; }
    }

    /// <summary>
    /// 2011消息
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Response2011Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public int ID { get; set; }
        /// <summary>
        /// 活动（趣味模式）累计获得的分数
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public int AccumStageScore { get; set; }
        /// <summary>
        /// 活动（趣味模式）信息
        /// </summary>
        [ProtoBuf.ProtoMember(104)]
        public ActivityInf Activity { get; set; }
        /// <summary>
        /// 累计击杀的僵尸数量
        /// </summary>
        [ProtoBuf.ProtoMember(105)]
        public int AccumStageKillNum { get; set; }
        /// <summary>
        /// 累计生成的金币数量
        /// </summary>
        [ProtoBuf.ProtoMember(106)]
        public int AccumStageCoinNum { get; set; }
        /// <summary>
        /// 累计生成的BOSS数量
        /// </summary>
        [ProtoBuf.ProtoMember(107)]
        public int AccumStageBossNum { get; set; }
        /// <summary>
        /// 累计生成的道具数量
        /// </summary>
        [ProtoBuf.ProtoMember(108)]
        public int AccumStageItemNum { get; set; }
        /// <summary>
        /// 累计被玩家投雷炸死的数量
        /// </summary>
        [ProtoBuf.ProtoMember(109)]
        public int AccumStageGrenadeNum { get; set; }
        /// <summary>
        /// 累计被玩家导弹炸死的数量
        /// </summary>
        [ProtoBuf.ProtoMember(110)]
        public int AccumStageMissileNum { get; set; }
    }

    /// <summary>
    /// 2012消息
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Response2012Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public int ID { get; set; }
        /// <summary>
        /// 冲榜赛（趣味模式）累计获得的分数
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public int AccumStageScore { get; set; }
        /// <summary>
        /// 当前参与的冲榜赛信息
        /// </summary>
        [ProtoBuf.ProtoMember(104)]
        public ActivityInf Activity { get; set; }
        /// <summary>
        /// 累计击杀的僵尸数量
        /// </summary>
        [ProtoBuf.ProtoMember(105)]
        public int AccumStageKillNum { get; set; }
        /// <summary>
        /// 累计生成的金币数量
        /// </summary>
        [ProtoBuf.ProtoMember(106)]
        public int AccumStageCoinNum { get; set; }
        /// <summary>
        /// 累计生成的BOSS数量
        /// </summary>
        [ProtoBuf.ProtoMember(107)]
        public int AccumStageBossNum { get; set; }
        /// <summary>
        /// 累计生成的道具数量
        /// </summary>
        [ProtoBuf.ProtoMember(108)]
        public int AccumStageItemNum { get; set; }
        /// <summary>
        /// 累计被玩家投雷炸死的数量
        /// </summary>
        [ProtoBuf.ProtoMember(109)]
        public int AccumStageGrenadeNum { get; set; }
        /// <summary>
        /// 累计被玩家导弹炸死的数量
        /// </summary>
        [ProtoBuf.ProtoMember(110)]
        public int AccumStageMissileNum { get; set; }
    }

    /// <summary>
    /// 2013消息，更新枪管场对战结果返回
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Response2013Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public int ID { get; set; }
        /// <summary>
        /// 国服当前参与的趣味模式ID
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public int NationalActivityID{ get; set; }
        /// <summary>
        /// 国服累计趣味模式获得的分数
        /// </summary>
        [ProtoBuf.ProtoMember(104)]
        public int NationalAccumStageScore{ get; set; }
        /// <summary>
        /// 精英场当前参与的趣味模式ID
        /// </summary>
        [ProtoBuf.ProtoMember(105)]
        public int EliteActivityID{ get; set; }
        /// <summary>
        /// 精英场累计趣味模式获得的分数
        /// </summary>
        [ProtoBuf.ProtoMember(106)]
        public int EliteAccumStageScore{ get; set; }

        /// <summary>
        /// 国服累计玩家击杀僵尸的数量
        /// </summary>
        [ProtoBuf.ProtoMember(107)]
        public int NationalAccumKillNum { get; set; }
        /// <summary>
        /// 精英场累计玩家击杀僵尸的数量
        /// </summary>
        [ProtoBuf.ProtoMember(108)]
        public int EliteAccumKillNum { get; set; }
        /// <summary>
        /// 国服累计玩家自己死亡的次数
        /// </summary>
        [ProtoBuf.ProtoMember(111)]
        public int NationalAccumDieNum { get; set; }
        /// <summary>
        /// 精英场累计玩家自己死亡的次数
        /// </summary>
        [ProtoBuf.ProtoMember(112)]
        public int EliteAccumDieNum { get; set; }
        /// <summary>
        /// 国服累计生成的金币数
        /// </summary>
        [ProtoBuf.ProtoMember(113)]
        public int NationalAccumCoinNum { get; set; }
        /// <summary>
        /// 精英场累计生成的金币数
        /// </summary>
        [ProtoBuf.ProtoMember(114)]
        public int EliteAccumCoinNum { get; set; }
        /// <summary>
        /// 国服累计生成的BOSS数量
        /// </summary>
        [ProtoBuf.ProtoMember(117)]
        public int NationalBossNum { get; set; }
        /// <summary>
        /// 精英场累计生成的BOSS数量
        /// </summary>
        [ProtoBuf.ProtoMember(118)]
        public int EliteBossNum { get; set; }
        /// <summary>
        /// 国服累计生成的道具数量
        /// </summary>
        [ProtoBuf.ProtoMember(119)]
        public int NationalItemNum { get; set; }
        /// <summary>
        /// 精英场累计生成的道具数量
        /// </summary>
        [ProtoBuf.ProtoMember(120)]
        public int EliteItemNum { get; set; }
        /// <summary>
        /// 国服累计被玩家投雷炸死的数量
        /// </summary>
        [ProtoBuf.ProtoMember(121)]
        public int NationalGrenadeNum { get; set; }
        /// <summary>
        /// 精英场累计被玩家投雷炸死的数量
        /// </summary>
        [ProtoBuf.ProtoMember(122)]
        public int EliteGrenadeNum { get; set; }
        /// <summary>
        /// 国服累计被玩家导弹炸死的数量
        /// </summary>
        [ProtoBuf.ProtoMember(123)]
        public int NationalMissileNum { get; set; }
        /// <summary>
        /// 精英场累计被玩家导弹炸死的数量
        /// </summary>
        [ProtoBuf.ProtoMember(124)]
        public int EliteMissileNum { get; set; }
    }

    /// <summary>
    /// 2014返回数据包
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Response2014Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public int ID { get; set; }
        /// <summary>
        /// 单个签到项的道具（一般为金币）
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public string ItemKey { get; set; }
        /// <summary>
        /// 单个签到项的道具数量(一般为金币数量)
        /// </summary>
        [ProtoBuf.ProtoMember(104)]
        public int ItemCount { get; set; }
        /// <summary>
        /// 已经领取奖励的时间
        /// </summary>
        [ProtoBuf.ProtoMember(105)]
        public long LastRewardTime { get; set; }
        /// <summary>
        /// 当前签到的活动ID
        /// </summary>
        [ProtoBuf.ProtoMember(106)]
        public int ActivityID { get; set; }
    }

    /// <summary>
    /// 2015返回数据包
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Response2015Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public int ID { get; set; }
        /// <summary>
        /// 单个签到项的道具（一般为金币）
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public string ItemKey { get; set; }
        /// <summary>
        /// 单个签到项的道具数量(一般为金币数量)
        /// </summary>
        [ProtoBuf.ProtoMember(104)]
        public int ItemCount { get; set; }
        /// <summary>
        /// 已经领取奖励的时间
        /// </summary>
        [ProtoBuf.ProtoMember(105)]
        public long LastRewardTime { get; set; }
        /// <summary>
        /// 当前签到的活动ID
        /// </summary>
        [ProtoBuf.ProtoMember(106)]
        public int ActivityID { get; set; }
    }

    /// <summary>
    /// 2016返回数据包
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Response2016Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public int ID { get; set; }
    }

    /// <summary>
    /// 2017返回数据包
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Response2017Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(101)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public int ID { get; set; }
        /// <summary>
        /// 最近一次分享成功的时间
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public long LastShareTime { get; set; }
        /// <summary>
        /// 分享成功后的奖励
        /// </summary>
        [ProtoBuf.ProtoMember(104)]
        public int RewardCoins { get; set; }
    }

    /// <summary>
    /// 2018返回数据包
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Response2018Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public int ID { get; set; }
    }

    /// <summary>
    /// 2019返回数据包
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Response2019Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public int ID { get; set; }
    }

    /// <summary>
    /// 2020返回数据包
    /// </summary>
    [ProtoBuf.ProtoContractAttribute]
    public class Response2020Pack
    {
        /// <summary>
        /// 用户的唯一身份标识
        /// </summary>
        [ProtoBuf.ProtoMember(102)]
        public string UID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [ProtoBuf.ProtoMember(103)]
        public int ID { get; set; }
    }
    #endregion
}
