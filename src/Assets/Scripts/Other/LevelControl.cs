namespace LevelControl.Asset.Scripts.Utility { }
