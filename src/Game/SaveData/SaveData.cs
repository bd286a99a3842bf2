// ItemView and FieldScrollView import this namespace. It holds no types: the save data lives in
// SydaTia.Game (GameData and its sections).
namespace Game.SaveData
{
}
