/*
 * Game enums for sex, screen, country and remote config keys, with the keys numbered 4 and 10.
 */
namespace SydaTia.Game
{
    public enum SexType { Man, Woman, }
    public enum ScreenType { None, Normal, IPhoneX, }
    public enum CountyType { Italy, Mexico, China, Russia }
    public enum RemoteConfigKey { block = 4, tutorial_change = 10 }
}
