/// <summary>
/// Notification kinds. The numbers are set explicitly and have gaps (38, 39, 53 to 59, 64, 65, 67
/// to 98, 101), so a new kind needs its own unused number. Existing values must not be renumbered,
/// because a stored or received number maps straight to a member.
/// </summary>
public enum EKind
{
    INVALID = 0,
    FIGHT_USER_WON = 1,
    FIGHT_USER_LOOSE = 2,
    FIGHT_OPPONENT_WON = 3,
    FIGHT_OPPONENT_LOOSE = 4,
    SHROOMS_CAVE_SUCCESS = 5,
    SHROOMS_CAVE_FAIL = 6,
    QUEST_SUCCESS = 7,
    QUEST_FAIL = 8,
    GUARD_FINISHED = 9,
    GIFT = 10,
    FIGHT_OPPONENT_AVOID_BATTLE = 11,
    FIGHT_USER_AVOID_BATTLE = 12,
    LEVEL_UP = 13,
    FIGHT_USER_DRAW = 14,
    FIGHT_OPPONENT_DRAW = 15,
    /// <summary>
    /// The comments on these members give the message text or meaning of each kind; placeholders
    /// such as %1% are filled in elsewhere.
    /// </summary>
    FIGHT_ZOMBIE_USER_WON = 16,   //вы победили зомби, и получили вот столько-то очков
    FIGHT_ZOMBIE_USER_LOOSE = 17,    //вы проиграли зомби
    FIGHT_ZOMBIE_DRAW = 18,
    MANSION_UPDATE_BLD = 19,
    GAME_WELLCOME = 20,  //Приветственное сообщение при первом входе в игру      
    TEMP_ERN_MONEY = 21,
    SHROOMS_BOUGHT = 22,
    BUILDING_EXPIRE = 23, //Здание заберут
    GLOBAL_WON_MONEY1_JACKPOT = 24, //Вы выиграли глобальны джекпот: Общий выигрыш персонажа игры колесо фортуны || сч = 0000000000      
    GLOBAL_WON_MONEY2_JACKPOT = 25, //Вы выиграли глобальны джекпот общий выигрыш дракона || сч = 0000000000
    FRIENDSHIP_REQUEST = 26, //Предварительная заявка на друга(Дружба)
    FRIENDSHIP_CANCELED = 27, //Предварительная заявка отвергнута
    FRIENDSHIP_CONFIRMED = 28, //Предварительная заявка одобрена
    MAIL_REQUIRED_CONFIRM = 29, //Письма требующие подтверждения
    ITEM_EXPIRED = 30, //сообщение: выгнали роба из бара
    YOU_INVITE = 31,//(Ты пригласил %1%) 
    YOU_HAVE_BEEN_INVITED = 32,//(Тебя пригласил %1%)
    REFERRAL_GAIN_MIN_LEVEL_BONUS = 33,//(Призы за членство, до которого добрался приглашенный)
    BONUS_FOR_REFERRAL_REGISTRATION = 34,//(Призы к регистрации)    
    LAST_ENTER_MORE_THEN_WEEK = 35, //last_enter MORE THEN 7 DAYS     
    GIFT_FROM_ADMIN = 36, //gift_from_admin
    MARKET_ITEM = 37,
    MARKET_ITEM_RETURNED = 40,
    DISCOUNT_USED = 41,  //Пользователь, использовал скидку
    DISCOUNT_USED_EXPIRED = 42, //Истекла скидка, которую использовали
    DISCOUNT_EXPIRED = 43, //Истекла скидка(purchases);
    DRAGON_WIN = 44, //Вы выиграли $coins монет и драконьи_очки в сражении с драконом. Заработано драконьих очков:  %1%
    DRAGON_LOSE = 45, //Вы проиграли дракону (всё потеряли)
    TOURNAMENT_IS_FINISHED = 46,
    GLOBAL_DRAGON_KILLED = 47, //Мир снова можно спасти! Дракон был побежден глобальным боссом. Поздравляем всех участников!
    GLOBAL_DRAGON_FLY_OUT = 48,
    TOURNAMENT_WEEKLY_IS_FINISHED = 49, 
    SPONSOR_EARNED = 50, //Sponsorship финансирование(начегленный спонсором банк)
    KIIP_BOUNUS = 51, //Kiip - бонус        
    ITEM_EXTEND_FINISHED = 52, //окончено расширение

    /// <summary>
    /// The guild kinds form their own block starting at 60.
    /// </summary>
    GUILD_KICKED = 60,
    GUILD_REQUEST_ACCEPTED = 61,
    GUILD_REQUEST_DECLINED = 62,
    GUILD_LEFT = 63,

    ORACUL_NOTE_EXPIRED = 66, //Первое предупреждение о том, что время оракула вышло и начина отсчет времени картина исчезнет

    /// <summary>
    /// Values from 99 upward sit apart from the per-event kinds.
    /// </summary>
    IVITE_BONUS = 99,    
    SUMMARY_EVENT = 100,
    CAN_PLAY_WHEEEL_OF_FORTUNE = 102,  //     можно играть в колесо фортуны
}
