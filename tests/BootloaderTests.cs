/*
 * Drives the base's bootloader end to end: it writes a PIC18F4550 image, reads it back, passes the
 * read image through a HEX file and back, then starts the user firmware and checks that the base
 * answers in user mode. The teardown puts the base back in user mode with the microbot on, so
 * later tests find it that way.
 */
using System;
using System.IO;
using NUnit.Framework;
using HEXReader;
using usb_api;

namespace EvnoNo.Tests
{
    [TestFixture]
    public class BootloaderTests
    {
        [TearDown]
        public void Terminar()
        {
            Banco.Estado("user", "on", null);
        }

        [Test]
        public void EscribirLeerYArrancarLaBase()
        {
            Banco.Estado("boot", "on", null);
            VirtualPIC escrito = new VirtualPIC(VirtualPIC.ChipType.PIC18F4550);
            escrito.ProgMem = new byte[0x900];
            escrito.EEPROM = new byte[0x100];
            escrito.ConfigWords = new byte[14];
            // Each area gets its own pattern (i*7 cut to a byte in program memory, 255-i in
            // EEPROM, 0x30+i in the configuration words), so a byte that is misplaced or skipped
            // shows up.
            for (int i = 0; i < escrito.ProgMem.Length; i++) escrito.ProgMem[i] = (byte)(i * 7);
            for (int i = 0; i < escrito.EEPROM.Length; i++) escrito.EEPROM[i] = (byte)(255 - i);
            for (int i = 0; i < 14; i++) escrito.ConfigWords[i] = (byte)(0x30 + i);

            Bootloader_Interface bootloader = new Bootloader_Interface();
            Assert.AreEqual(1, bootloader.Write(ref escrito));

            VirtualPIC leido = new VirtualPIC(VirtualPIC.ChipType.PIC18F4550);
            Assert.AreEqual(1, bootloader.Read(ref leido));
            //Por debajo de 0x800 esta el bootloader: no se escribe
            Assert.AreEqual(0xFF, leido.ProgMem[0x7FF]);
            for (int i = 0x800; i < escrito.ProgMem.Length; i++) Assert.AreEqual(escrito.ProgMem[i], leido.ProgMem[i]);
            // The byte just past the 0x900 written bytes still reads 0xFF, so the write stopped at
            // the end of the image.
            Assert.AreEqual(0xFF, leido.ProgMem[escrito.ProgMem.Length]);
            Assert.AreEqual(escrito.EEPROM, leido.EEPROM);
            Assert.AreEqual(escrito.ConfigWords, leido.ConfigWords);

            string fichero = Path.GetTempFileName();
            new HexInterpreter(fichero).WriteHEX(leido);
            VirtualPIC releido = new VirtualPIC(VirtualPIC.ChipType.PIC18F4550);
            HexInterpreter lector = new HexInterpreter(fichero);
            lector.ReadHEX(releido);
            Assert.IsTrue(lector.IsValid);
            Assert.AreEqual(escrito.ProgMem.Length, releido.ProgMem.Length);
            for (int i = 0; i < releido.ProgMem.Length; i++) Assert.AreEqual(leido.ProgMem[i], releido.ProgMem[i]);
            Assert.AreEqual(leido.EEPROM, releido.EEPROM);
            Assert.AreEqual(leido.ConfigWords, releido.ConfigWords);

            bootloader.Execute();
            // After Execute the base should answer probarGrabador with 0, the code it gives in
            // user mode.
            Assert.AreEqual(0, Banco.Ventana().API.probarGrabador());
        }
    }
}
