// Makes the component package of the stand-in server's catalogue (mod 103):
// data/files/mods/103/Components/SampleMenu.rtst_pak. No package ships with the product, so it is
// made here through the program's own package writer (MenuComponents.CreatePAKFile): an empty
// menu with a name, a description and an author. It is no part of RTST.
//
// Run from the folder of a built RTST.exe (the package names the RTST assembly it needs):
//   PACKAGE=<output file> csharp -r:./RTST.exe <repository>/stubs/StandInServer/SamplePackage/make-package.csx

using System.ComponentModel;
using FenviDex;

var menu = new MenuComponents();
menu.InitializeOnNull();
menu.componentInformation.name = "Sample Menu";
menu.componentInformation.description = "An empty overlay menu, the smallest component package.";
menu.componentInformation.author = "devon";
menu.menuManager = new MenuComponents.MenuManager
{
    menuElementList = new BindingList<MenuElement>(),
    guid = new Guid("0d6f2b8e-3c41-4a7e-9b15-7e2f4c9a1030"),
    dataCache = new XmlDictionary<string, FileData>(),
};
menu.CreatePAKFile(Environment.GetEnvironmentVariable("PACKAGE"));
