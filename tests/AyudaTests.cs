/*
 * Checks that Ayuda -> Tutorial hands the help file beside the exe to the MONO_HELP_VIEWER
 * program, set here to a script that copies its argument into a temporary file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using EvnoNo;

namespace EvnoNo.Tests
{
    [TestFixture]
    public class AyudaTests
    {
        //Ayuda -> Tutorial entrega al visor de MONO_HELP_VIEWER el fichero de ayuda junto al exe
        [Test]
        public void TutorialAbreElFicheroDeAyuda()
        {
            Form1 ventana = Banco.Ventana();
            string copia = Path.GetTempFileName();
            string visor = Banco.Fichero("#!/bin/sh", "cat \"$1\" > " + copia);
            Process.Start("chmod", "+x " + visor).WaitForExit();
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", visor);
            Environment.CurrentDirectory = Path.GetDirectoryName(typeof(Form1).Assembly.Location);

            ((ToolStripMenuItem)Banco.Campo(ventana, "tutorialToolStripMenuItem")).PerformClick();
            // The viewer runs as its own process, so the copy is polled every 100 ms for at most 5
            // s until it has content.
            for (int i = 0; i < 50 && new FileInfo(copia).Length == 0; i++) Thread.Sleep(100);
            StringAssert.Contains("Grabación", File.ReadAllText(copia));
        }
    }
}
