/*
 * mpusbapi.c - Sustituto del driver mpusbapi.dll de Microchip Y del hardware que
 * hay detrás: la base programadora con un robot encima, su radio RF y el bootloader
 * de la base. NO es el driver real: todo ocurre dentro del proceso.
 * gcc -shared -fPIC -Wall -o bin/libmpusbapi.so stubs/mpusbapi.c  (Mono traduce
 * DllImport("mpusbapi.dll") a libmpusbapi.so).
 *
 * Entorno, leído con getenv en CADA llamada (en BASE y MICROBOT lo desconocido es none):
 *   MPUSBAPI_BASE     user (defecto, vid_04d8&pid_0011) | boot (vid_04d8&pid_000b) | none
 *   MPUSBAPI_MICROBOT on (defecto) | off | none        MPUSBAPI_BATERIA 0-100 (defecto 100)
 * Handles: 1 user OUT, 2 user IN, 3 boot OUT, 4 boot IN; sirven mientras su dispositivo
 * sea el enchufado. Write procesa la petición y deja UNA respuesta pendiente (máx. 64
 * bytes); Read la entrega y la borra. Comando desconocido: sin respuesta.
 *
 * Modo user (memoria del robot; palabras con el byte bajo primero): programa 0x0000-0x1FFF
 * y configuración 0x2007 (14 bits, vacío 0x3FFF), EEPROM 0x2100-0x21FF (un byte por
 * palabra, vacío 0xFF). ok = 0, respuesta "cmd 0", si el robot no está "on" (las RF no
 * lo necesitan: la radio está en la base), si n es 0 o > 30 o si la petición es corta.
 *   00 version   00                    -> 00 mayor menor revisión (1 2 0)
 *   01 estado    01                    -> 01 estado (1 on, 2 off, 3 sin robot) batería
 *   02 leer      02 n dirH dirL        -> 02 ok + n palabras
 *   03 escribir  03 n dirH dirL +n pal -> 03 ok
 *   04 borrar    04 zona               -> 04 ok (zona 0 programa y config, 1 EEPROM)
 *   05 RF conec. 05 canal dirPropia    -> 05 1
 *   06 RF desc.  06                    -> 06 1 (descarta la trama en espera)
 *   07 RF enviar 07 dirDestino 8 datos -> 07 ok (0 sin conectar); el destino contesta igual
 *   08 RF recib. 08                    -> 08 0 | 08 1 dirOrigen + 8 datos
 *
 * Modo boot (bootloader de la base): petición "cmd cuenta dirL dirH dirU datos". Memoria
 * vacía 0xFF: flash 0x8000 bytes en 0x000000, ID 16 en 0x200000, config 14 en 0x300000;
 * EEPROM 256 bytes en dirL + dirH*256.
 *   01 READ_FLASH, 06 READ_CONFIG, 04 READ_EEDATA    -> 5 bytes de cabecera + cuenta (máx. 59)
 *   02 WRITE_FLASH, 07 WRITE_CONFIG, 05 WRITE_EEDATA -> guarda; responde cmd
 *   03 ERASE_FLASH -> bloque de 64 bytes a 0xFF; responde cmd
 *   FF RESET       -> sin respuesta; MPUSBAPI_BASE=user
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define VID_PID_USER "vid_04d8&pid_0011"
#define VID_PID_BOOT "vid_04d8&pid_000b"
#define INVALIDO ((void *)(intptr_t)-1)

enum { NINGUNO = 0, USER = 1, BOOT = 2 };        /* dispositivos */
enum { ROBOT_ON = 1, ROBOT_OFF = 2, ROBOT_NO = 3 }; /* estado del robot */

static uint16_t programa[8192], palabra_config;  /* robot (modo user) */
static uint8_t eeprom_robot[256];
static struct { uint8_t flash[0x8000], id[16], config[14], ee[256]; } base; /* base */
static int rf_conectada, rf_hay_trama;           /* radio y su trama en espera */
static uint8_t rf_origen, rf_datos[8];
static uint8_t resp[64];                         /* la respuesta pendiente */
static uint32_t resp_len;
static int iniciada;

static void borrar_programa(void)
{
    int i;
    for (i = 0; i < 8192; i++) programa[i] = 0x3FFF;
    palabra_config = 0x3FFF;
}

static void iniciar(void)
{
    if (iniciada) return;
    borrar_programa();
    memset(eeprom_robot, 0xFF, sizeof eeprom_robot);
    memset(&base, 0xFF, sizeof base);
    iniciada = 1;
}

static const char *entorno(const char *nombre)   /* NULL si falta o está vacía */
{
    const char *v = getenv(nombre);
    return (v && *v) ? v : NULL;
}

static int base_actual(void)
{
    const char *v = entorno("MPUSBAPI_BASE");
    return !v || !strcasecmp(v, "user") ? USER : !strcasecmp(v, "boot") ? BOOT : NINGUNO;
}

static int robot_actual(void)
{
    const char *v = entorno("MPUSBAPI_MICROBOT");
    return !v || !strcasecmp(v, "on") ? ROBOT_ON : !strcasecmp(v, "off") ? ROBOT_OFF : ROBOT_NO;
}

static int bateria(void)
{
    const char *v = entorno("MPUSBAPI_BATERIA");
    char *fin = NULL;
    long b = v ? strtol(v, &fin, 10) : 100;
    if (!v || fin == v || *fin) return 100;        /* falta o no es un número */
    return b < 0 ? 0 : b > 100 ? 100 : (int)b;
}

/* Dispositivo de un vid_pid, si es el enchufado ahora; si no, NINGUNO */
static int enchufado(const char *vid_pid)
{
    int d = !vid_pid ? NINGUNO : !strcasecmp(vid_pid, VID_PID_USER) ? USER
          : !strcasecmp(vid_pid, VID_PID_BOOT) ? BOOT : NINGUNO;
    return d == base_actual() ? d : NINGUNO;
}

/* Handle usable con la dirección pedida (0 OUT, 1 IN) y el dispositivo enchufado */
static int handle_valido(void *h, int dir)
{
    intptr_t n = (intptr_t)h;
    if (n < 1 || n > 4 || (n - 1) % 2 != dir) return 0;
    return (n <= 2 ? USER : BOOT) == base_actual();
}

static void responder(const uint8_t *p, uint32_t n) { memcpy(resp, p, n); resp_len = n; }

/* ---- Modo user: palabras del robot ---- */
static uint16_t leer_palabra(unsigned d)
{
    return d < 0x2000 ? programa[d] : d == 0x2007 ? palabra_config
         : d >= 0x2100 && d <= 0x21FF ? eeprom_robot[d - 0x2100] : 0x3FFF;
}

static void escribir_palabra(unsigned d, uint16_t v)
{
    if (d < 0x2000) programa[d] = v & 0x3FFF;
    else if (d == 0x2007) palabra_config = v & 0x3FFF;
    else if (d >= 0x2100 && d <= 0x21FF) eeprom_robot[d - 0x2100] = v & 0xFF;
}

static void peticion_user(const uint8_t *p, uint32_t len)
{
    uint8_t r[64] = { p[0], 0 };
    int robot = robot_actual() == ROBOT_ON, n = len > 1 ? p[1] : 0, i;
    unsigned dir = len > 3 ? (p[2] << 8 | p[3]) : 0;
    switch (p[0]) {
    case 0x00: r[1] = 1; r[2] = 2; r[3] = 0; responder(r, 4); return;
    case 0x01: r[1] = robot_actual(); r[2] = r[1] == ROBOT_NO ? 0 : bateria();
        responder(r, 3); return;
    case 0x02:
        if (robot && len >= 4 && n >= 1 && n <= 30) {
            r[1] = 1;
            for (i = 0; i < n; i++) {
                r[2 + 2 * i] = leer_palabra(dir + i) & 0xFF;
                r[3 + 2 * i] = leer_palabra(dir + i) >> 8;
            }
            responder(r, 2 + 2 * n); return;
        }
        break;
    case 0x03:
        if (robot && len >= 4 && n >= 1 && n <= 30 && len >= 4 + 2u * n) {
            for (i = 0; i < n; i++)
                escribir_palabra(dir + i, p[4 + 2 * i] | p[5 + 2 * i] << 8);
            r[1] = 1;
        }
        break;
    case 0x04:
        if (robot && len >= 2 && p[1] <= 1) {
            if (p[1] == 0) borrar_programa();
            else memset(eeprom_robot, 0xFF, sizeof eeprom_robot);
            r[1] = 1;
        }
        break;
    case 0x05: if (len >= 3) rf_conectada = r[1] = 1; break;
    case 0x06: rf_conectada = rf_hay_trama = 0; r[1] = 1; break;
    case 0x07:
        if (rf_conectada && len >= 10) {   /* el robot destino devuelve el eco */
            rf_origen = p[1]; memcpy(rf_datos, p + 2, 8); rf_hay_trama = r[1] = 1;
        }
        break;
    case 0x08:
        if (rf_hay_trama) {
            r[1] = 1; r[2] = rf_origen; memcpy(r + 3, rf_datos, 8); rf_hay_trama = 0;
            responder(r, 11); return;
        }
        break;
    default: return;                       /* comando desconocido: sin respuesta */
    }
    responder(r, 2);
}

/* ---- Modo boot: dirección de 24 bits -> byte de la memoria de la base ---- */
static uint8_t *byte_boot(uint32_t a)
{
    if (a < sizeof base.flash) return &base.flash[a];
    if (a >= 0x200000 && a < 0x200000 + sizeof base.id) return &base.id[a - 0x200000];
    if (a >= 0x300000 && a < 0x300000 + sizeof base.config) return &base.config[a - 0x300000];
    return NULL;
}

static uint8_t *byte_ee(uint32_t a) { return a < sizeof base.ee ? &base.ee[a] : NULL; }

static void peticion_boot(const uint8_t *p, uint32_t len)
{
    uint8_t r[64], *b;
    uint8_t *(*mem)(uint32_t) = (p[0] == 0x04 || p[0] == 0x05) ? byte_ee : byte_boot;
    uint32_t cuenta, dir, i;
    if (p[0] == 0xFF) { setenv("MPUSBAPI_BASE", "user", 1); return; }
    if (len < 5) return;                   /* petición corta: sin respuesta */
    cuenta = p[1];
    dir = mem == byte_ee ? (uint32_t)(p[2] | p[3] << 8)
                         : (uint32_t)(p[2] | p[3] << 8 | p[4] << 16);
    switch (p[0]) {
    case 0x01: case 0x04: case 0x06:
        if (cuenta > 59) cuenta = 59;
        memcpy(r, p, 5);
        for (i = 0; i < cuenta; i++)
            r[5 + i] = (b = mem(dir + i)) ? *b : 0xFF;
        responder(r, 5 + cuenta);
        return;
    case 0x02: case 0x05: case 0x07:
        if (cuenta > len - 5) cuenta = len - 5;
        for (i = 0; i < cuenta; i++)
            if ((b = mem(dir + i))) *b = p[5 + i];
        break;
    case 0x03:
        for (i = 0; i < 64; i++)
            if ((b = byte_boot((dir & ~0x3Fu) + i))) *b = 0xFF;
        break;
    default: return;
    }
    responder(p, 1);
}

/* ---- Funciones exportadas ---- */
uint32_t _MPUSBGetDeviceCount(const char *vid_pid) { return enchufado(vid_pid) != NINGUNO; }

void *_MPUSBOpen(uint32_t instance, const char *vid_pid, const char *ep, uint32_t dir, uint32_t reserved)
{
    int d = enchufado(vid_pid);
    if (d == NINGUNO || dir > 1) return INVALIDO;
    return (void *)(intptr_t)((d == USER ? 1 : 3) + dir);
}

uint32_t _MPUSBWrite(void *handle, void *data, uint32_t len, uint32_t *length, uint32_t ms)
{
    if (length) *length = 0;
    if (!handle_valido(handle, 0) || (!data && len)) return 0;
    iniciar();
    resp_len = 0;
    if (len > 0 && (intptr_t)handle <= 2) peticion_user(data, len);
    else if (len > 0) peticion_boot(data, len);
    if (length) *length = len;
    return 1;
}

uint32_t _MPUSBRead(void *handle, void *data, uint32_t len, uint32_t *length, uint32_t ms)
{
    uint32_t n;
    if (length) *length = 0;
    if (!handle_valido(handle, 1) || resp_len == 0) return 0;
    n = !data ? 0 : len < resp_len ? len : resp_len;
    if (n) memcpy(data, resp, n);
    resp_len = 0;
    if (length) *length = n;
    return 1;
}

int _MPUSBClose(void *handle) { return 1; }
