using System;
using System.Threading;
using System.Timers;
using System.Windows.Forms;

namespace EvnoNo
{
    /// <summary>
    /// Four background threads, each with one timer. Elapsed handlers run on thread-pool threads
    /// (tempMostrar's on the RF panel's thread), not on the thread that created the timer, so
    /// priority changes on these threads do not reach the handlers.
    /// </summary>
    public class Hilos
    {
        private Thread TEscucharRF;
        private Thread TStatus, TMostrar, TVentaRF;

        /// <summary>
        /// Static, so building a second Hilos replaces the events that every instance waits on.
        /// </summary>
        private static ManualResetEvent eventoPrincipal;
        private static ManualResetEvent eventoPrincipalRF;
        private static ManualResetEvent eventoRF;
        private static ManualResetEvent eventoStatus;
        private static ManualResetEvent eventoStopThread;

        private static AutoResetEvent eventoVentaRF;

        //timers.  No podemos usar DispatcherTimer porque es sólo para WPF
        private System.Timers.Timer tempEscucharRF, tempStatus, tempMostrar;

        Program API;
        public Form1 ventana;
        public Form7 modRF;
        System.Drawing.Point p = new System.Drawing.Point();
        /// <summary>
        /// tempEscucharRF, tempStatus and tempMostrar are created on the started threads, so they
        /// can still be null right after this returns. The arrancar and matar methods need them to
        /// exist first.
        /// </summary>
        public Hilos(Form1 ventana_principal, Form7 moduloRF)
        {
            API = ventana_principal.API;
            ventana = ventana_principal;

            modRF = moduloRF;

            //inicializamos los eventos
            eventoPrincipal = new ManualResetEvent(false);
            eventoPrincipalRF = new ManualResetEvent(false);
            eventoRF = new ManualResetEvent(false);
            eventoStatus = new ManualResetEvent(false);
            eventoStopThread = new ManualResetEvent(false);
            eventoVentaRF = new AutoResetEvent(false);

            //---------------arrancamos el thread para status--------------------
            TStatus = new Thread(Status_start);
            TStatus.IsBackground = true;
            TStatus.Start();

            //---------------arrancamos el thread para escuchar rf---------------
            TEscucharRF = new Thread(escucharRF);
            TEscucharRF.IsBackground = true;
            TEscucharRF.Start();

            //---------------arrancamos el thread para monitorizar--------------
            TMostrar = new Thread(MostrarRF);
            TMostrar.IsBackground = true;
            TMostrar.Priority = ThreadPriority.Highest;
            TMostrar.Start();

            //---------------arrancamos el thread para el PANELVENTARF-------------
            TVentaRF = new Thread(ventaRF);
            TVentaRF.IsBackground = true;
            TVentaRF.Start();
        }

        //-------------------aqui comienza el thread para rf-----------------------

        //---este metodo es para cuando queremos recibir a la vez que enviamos---
        public void arrancarEscucharRF()
        {
            // This does not start tempEscucharRF. It only releases a tick handler parked on
            // eventoRF, which then restarts tempEscucharRF itself. Use arrancarEscucharRFFirst when
            // no handler is parked.
            tempMostrar.Start();
            //ponemos la prioridad del thread a HIGHEST
            TEscucharRF.Priority = ThreadPriority.Highest;

            //Set the state to signaled which will release the thread
            eventoRF.Set();
        }

        //---------------------------------------------------
        //---este metodo es para cuando queremos recibir SIN estar enviando ningun comando---
        //el "first" es para que al llamar esta funcion arranque tambien tempEscucharRF
        public void arrancarEscucharRFFirst()
        {
            // eventoRF is set before tempEscucharRF starts so the first tick's handler passes its
            // wait without blocking.
            tempMostrar.Start();
            //Set the state to signaled which will release the thread
            eventoRF.Set();
            tempEscucharRF.Start();
        }

        //---------------------------------------------------
        public void matarEscucharRF()
        {
            //Set the state to nonsignaled causing the thread to block
            eventoRF.Reset();

            //Wait for thread to signal us we can continue 
            eventoPrincipalRF.Reset();
            // The next tick handler signals eventoPrincipalRF after its API call and then blocks on
            // the reset eventoRF. After 1000 ms this gives up without reporting it.
            eventoPrincipalRF.WaitOne(1000, false);

            //paramos tempMostrar
            tempMostrar.Stop();

            //llamamos manualmente a la funcion de tempMostrar para que se actualice el logBox
            modRF.updateLogBox(this, new EventArgs());

            //ponemos la prioridad del thread a LOWEST
            TEscucharRF.Priority = ThreadPriority.Lowest;
        }

        //---------------------------escucharRF----------------------------
        private void escucharRF()
        {
            //Instancia un objeto timer con el intervalo minimo
            tempEscucharRF = new System.Timers.Timer(0.0000001);
            // One tick per Start: the handler starts it again when it is done
            tempEscucharRF.AutoReset = false;

            //creates an event handler to run when the timer's countdown expires.. 
            //in this case, call the eventoEscucharRF procedure
            tempEscucharRF.Elapsed += new ElapsedEventHandler(eventoEscucharRF);

            // The thread only parks here. eventoStopThread is never set in this class, so it lives
            // until the process ends.
            while (true)
            {
                //the thread stops here until we set the event to signaled
                eventoStopThread.WaitOne();
            }
        }

        //---------------------------------------------------
        //hilo para ir escuchando al modulo RF
        private void eventoEscucharRF(object source, ElapsedEventArgs e)
        {
            // tempEscucharRF does not auto-reset, so no second tick starts while this one is in the
            // API call or waiting on eventoRF.
            tempEscucharRF.Stop();

            //realizamos el evento
            API.op_eventoEscucharRF();

            //Set the event to signaled
            eventoPrincipalRF.Set();

            //Suspend the thread until the main thread finishes the event
           //the thread stops here until we set the event to signaled
            eventoRF.WaitOne();

            // This is reached only once eventoRF is signaled, so after matarEscucharRF the loop
            // stays paused until an arrancar call.
            tempEscucharRF.Start();
        }

        //---------------------------------------------------
        //---------------------------------------------------
        //---------------------------------------------------



        //-------------------aqui comienza el thread para Status-------------------
        //---------------------------------------------------
        public void arrancarStatus()
        {
            //Set the state to signaled which will release the thread
            eventoStatus.Set();

            //ponemos la prioridad del thread a NORMAL
            TStatus.Priority = ThreadPriority.Normal;

            //ponemos la prioridad del thread a LOWEST
            TEscucharRF.Priority = ThreadPriority.Lowest;
        }

        //---------------------------------------------------
        public void matarStatus()
        {
            //Set the state to nonsignaled causing the thread to block
            eventoStatus.Reset();

            //Wait for thread to signal us we can continue 
            eventoPrincipal.Reset();

            // Only the status handler signals eventoPrincipal. This waits up to 5000 ms for one
            // status pass, and the timeout goes unchecked.
            eventoPrincipal.WaitOne(5000, false);

            //ponemos la prioridad del thread a LOWEST
            TStatus.Priority = ThreadPriority.Lowest;

            //ponemos la prioridad del otro thread a NORMAL
            TEscucharRF.Priority = ThreadPriority.Normal;
        }


        //---------------------------------------------------
        // True between arrancarStatus and matarStatus
        public bool statusArrancado()
        {
            return eventoStatus.WaitOne(0);
        }

        //---------------------------------------------------
        private void Status_start()
        {
            //Instancia un objeto timer con una duracion de 1000 ms..    
            tempStatus = new System.Timers.Timer(1000);

            //creates an event handler to run when the timer's countdown expires.. 
            tempStatus.Elapsed += new ElapsedEventHandler(Status_uBot);

            tempStatus.Start();



            while (true)
            {
                //the thread stops here until we set the event to signaled
                eventoStopThread.WaitOne();
            }
        }


        //---------------------------------------------------
        private void Status_uBot(object source, ElapsedEventArgs e)
        {
            // eventoStatus starts unsignaled, so the first tick, 1 s after start, runs both checks
            // and then blocks until arrancarStatus.
            tempStatus.Stop();

            //obtenemos el status de microboot, y el estado en el que esta la detección del microboot
            ventana.op_botonProbarGrabador();
            ventana.op_botonstatusMicrobot();

            //We just have to say that we have finished this event
            eventoPrincipal.Set();

            // matarStatus resets this, so the handler parks here with tempStatus stopped.
            eventoStatus.WaitOne();

            tempStatus.Start();
        }

        //-------------------------------------------------------
        private void MostrarRF()
        {
            //creates the Timer with an interval of 50 ms and Enabled
            tempMostrar = new System.Timers.Timer(50);
            tempMostrar.Enabled = true;
            //Configures the event that will be used when the Timer expires
            tempMostrar.Elapsed += new ElapsedEventHandler(modRF.updateLogBox);
            // updateLogBox writes the log box, so its ticks run on the panel's thread
            tempMostrar.SynchronizingObject = modRF;

            // Enabled = true followed by Stop leaves tempMostrar stopped. Only the
            // arrancarEscucharRF methods start it.
            tempMostrar.Stop();

            while (true)
            {
                //the thread stops here until we set the event to signaled
                eventoStopThread.WaitOne();
            }
        }

        //------------------------------------------------------
        //------------------ hilo VENTARF---------------------
        public void arrancarventaRF()
        {
            //Set the state to signaled which will release the thread
            eventoVentaRF.Set();
        }

        private void ventaRF()
        {
            while (true)
            {
                // Each wake toggles the panel once. Several arrancarventaRF calls made during a
                // slide collapse into a single extra toggle.
                eventoVentaRF.WaitOne();

                TVentaRF.Priority = ThreadPriority.Highest;

                int x, i;
                // The panel and the main window are changed on the window's thread. This thread
                // only waits for the toggle to end.
                ventana.Invoke(new MethodInvoker(delegate
                {
                    if (!modRF.Visible)
                    {
                        p.X = ventana.Location.X;
                        // The panel starts 55 px below the main window's top-left corner and slides
                        // 240 px to the right.
                        p.Y = ventana.Location.Y + 55;

                        // This keeps the main window above the panel while the panel moves out from
                        // its edge.
                        ventana.TopMost = true;
                        ventana.textoExplicativo.Text = "Abriendo módulo RF";
                        modRF.groupRF.Visible = false;
                        modRF.textLog.Visible = false;

                        modRF.Visible = true;
                        modRF.BackColor = System.Drawing.SystemColors.Control;
                        // 240 one-pixel steps with no delay, so slide speed depends only on how fast
                        // Location updates.
                        for (x = 0; x < 240; x++)
                        {
                            p.X += 1;
                            modRF.Location = p;
                        }

                        ventana.textoExplicativo.Text = "Módulo RF abierto";
                        modRF.textLog.Visible = true;
                        modRF.groupRF.Visible = true;
                        ventana.TopMost = false;
                        modRF.BackColor = System.Drawing.SystemColors.MenuHighlight;
                        ventana.botonRFShow.Image = EvnoNo.Properties.Resources.go_first;

                        modRF.Focus();
                    }
                    else
                    {
                        p.X = modRF.Location.X;
                        p.Y = modRF.Location.Y;

                        modRF.BackColor = System.Drawing.SystemColors.Control;
                        ventana.textoExplicativo.Text = "Cerrando módulo RF";
                        // This moves back the same 240 px from the panel's current position, not from
                        // a stored start point.
                        for (i = 240; i > 0; i--)
                        {
                            p.X -= 1;
                            modRF.Location = p;
                        }
                        modRF.BackColor = System.Drawing.SystemColors.MenuHighlight;
                        modRF.Visible = false;
                        ventana.textoExplicativo.Text = "Módulo RF cerrado";
                        ventana.botonRFShow.Visible = true;
                        ventana.botonRFShow.Image = EvnoNo.Properties.Resources.go_last;
                    }
                }));
                TVentaRF.Priority = ThreadPriority.Lowest;
            }
        }
    }
}
