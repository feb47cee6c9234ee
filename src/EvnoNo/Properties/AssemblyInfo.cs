using System.Reflection;

//Nombre y version que muestra la ventana Acerca de
[assembly: AssemblyTitle("EvnoNo")]
[assembly: AssemblyVersion("1.0.0.0")]
