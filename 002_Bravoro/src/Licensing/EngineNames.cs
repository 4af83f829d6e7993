// The add-in's names for engine types that the engine calls otherwise.
global using Visio3DWindow = ValviVan.GaltaRa.Scene;
global using LayoutShape = Geometry.ISceneObject2;
global using LayoutItem = Geometry.ISceneObject2;
global using ShapeScene = ValviVan.GaltaRa.SceneObject;
global using NetVisioModelSet = ValviVan.GaltaRa.NetVisioModelSet;
global using NetVisioModelSettings = ValviVan.GaltaRa.NetVisioModelSettings;
