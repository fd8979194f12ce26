/* Stand-in for the native SIOX bus driver sxwin32.dll: the entry points the SIOX connector
   (ElbeRix.Flow.Connector.Siox) calls, with the bus kept in memory. Stations 1..15 answer in every group (group 0 =
   plain addresses); other addresses stay silent (Silent = 1). Each station has 256 RAM and 256 EEPROM parameters and
   echoes the last text sent to it; the serial line of a bus loops back what is sent on it. State lives as long as the
   process that loads the library. Build: gcc -shared -fPIC -O2 -o libsxwin32.so sxwin32.c (Mono finds it through the
   dllmap in ElbeRix.Flow.Connector.Siox.dll.config). */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define MAX_BUS 16
#define GROUPS 16
#define STATIONS 16
#define PARAMS 256
#define TEXT 256

typedef struct { int open, timeout, repeats, baud, result; char port[64]; char line[TEXT]; int lineLen; } Bus;
typedef struct { int ram[PARAMS], eeprom[PARAMS]; char text[TEXT]; } Station;

static Bus buses[MAX_BUS + 1];
static Station stations[GROUPS][STATIONS];
static char lastError[256];

static Bus *bus(int h) { return h > 0 && h <= MAX_BUS && buses[h].open ? &buses[h] : NULL; }

/* The station at group/station, or NULL (silent) for an address where no module answers. */
static Station *station(int h, int g, int s, int *silent)
{
    Bus *b = bus(h);
    Station *st = b && g >= 0 && g < GROUPS && s >= 1 && s < STATIONS ? &stations[g][s] : NULL;
    if (b) b->result = st ? 0 : 1; /* SR_SILENT */
    if (silent) *silent = st == NULL;
    return st;
}

static int param(int p) { return p >= 0 && p < PARAMS; }

static int open_bus(const char *port, int baud)
{
    for (int h = 1; h <= MAX_BUS; h++)
        if (!buses[h].open)
        {
            memset(&buses[h], 0, sizeof(Bus));
            buses[h].open = 1; buses[h].timeout = 100; buses[h].repeats = 3; buses[h].baud = baud;
            snprintf(buses[h].port, sizeof buses[h].port, "%s", port ? port : "");
            lastError[0] = 0;
            return h;
        }
    snprintf(lastError, sizeof lastError, "No free SIOX bus handle");
    return 0;
}

int InitSioxBus(const char *PortId, int BaudRate)
{
    if (!PortId || !*PortId || BaudRate <= 0) { snprintf(lastError, sizeof lastError, "Cannot open port '%s' at %d baud", PortId ? PortId : "", BaudRate); return 0; }
    return open_bus(PortId, BaudRate);
}

int InitSioxNet(const char *aIP, int aPort, int aNetTimeout, const char *aComPort, int aBaudrate)
{
    char name[64];
    if (!aIP || !*aIP || aPort <= 0) { snprintf(lastError, sizeof lastError, "Cannot connect to %s:%d", aIP ? aIP : "", aPort); return 0; }
    snprintf(name, sizeof name, "%s:%d", aIP, aPort);
    int h = open_bus(name, aBaudrate);
    if (h) buses[h].timeout = aNetTimeout;
    return h;
}

void ExitSioxBus(int BusH) { if (bus(BusH)) buses[BusH].open = 0; }
void SetSioxTimeout(int BusH, int Timeout) { if (bus(BusH)) buses[BusH].timeout = Timeout; }
int GetSioxTimeout(int BusH) { return bus(BusH) ? buses[BusH].timeout : 0; }
int GetSioxVersion(void) { return 0x0116; }
void InitSioxBusErrorMsg(int BusH, char *pMsg) { strcpy(pMsg, lastError); }
void SetNrOfRepeats(int BusH, int NrOfRepeats) { if (bus(BusH)) buses[BusH].repeats = NrOfRepeats; }
void CommFormat(int BusH, int Baudrate, int Bits, int Parity, int Stopbits, int XonXoff) { if (bus(BusH)) buses[BusH].baud = Baudrate; }
void SioxCommFormat(int BusH) { if (bus(BusH)) buses[BusH].baud = 4800; }
int SioxResult(int BusH) { return bus(BusH) ? buses[BusH].result : 3; /* SR_BAD_BUS_HANDLE */ }

void SioxData(int BusH, int Address, int Outp, int DataCount, int *Inp, int *Silent)
{
    Station *st = station(BusH, 0, Address, Silent);
    if (st) st->ram[0] = Outp;
    *Inp = st ? st->ram[0] : 0;
}

static void text(int BusH, int g, int s, const char *Outp, int OutpCount, char *Inp, int *InpCount, int *Silent, int *Busy)
{
    Station *st = station(BusH, g, s, Silent);
    *Busy = 0;
    if (st && Outp && OutpCount > 0)
        snprintf(st->text, TEXT, "%.*s", OutpCount, Outp);
    snprintf(Inp, TEXT, "%s", st ? st->text : "");
    *InpCount = (int)strlen(Inp);
}

void SioxText(int BusH, int Address, const char *Outp, int OutpCount, char *Inp, int *InpCount, int Numbered, int *Silent, int *Busy)
{
    text(BusH, 0, Address, Outp, OutpCount, Inp, InpCount, Silent, Busy);
}

void SioxTextEx(int BusH, int GroupAddress, int StationAddress, const char *Outp, int OutpCount, char *Inp, int *InpCount, int Numbered, int *Silent, int *Busy)
{
    text(BusH, GroupAddress, StationAddress, Outp, OutpCount, Inp, InpCount, Silent, Busy);
}

static void read_param(int *table, int nr, int *Parameter) { *Parameter = param(nr) ? table[nr] : 0; }

void SioxRamReadEx(int BusH, int GroupAddress, int StationAddress, int ParameterNr, int *Parameter, int *Silent)
{
    Station *st = station(BusH, GroupAddress, StationAddress, Silent);
    *Parameter = 0;
    if (st) read_param(st->ram, ParameterNr, Parameter);
}

void SioxRamRead(int BusH, int Address, int ParameterNr, int *Parameter, int *Silent) { SioxRamReadEx(BusH, 0, Address, ParameterNr, Parameter, Silent); }

void SioxEepromReadEx(int BusH, int GroupAddress, int StationAddress, int ParameterNr, int *Parameter, int *Silent)
{
    Station *st = station(BusH, GroupAddress, StationAddress, Silent);
    *Parameter = 0;
    if (st) read_param(st->eeprom, ParameterNr, Parameter);
}

/* The caller passes an array of ParameterCount ints, filled from ParameterNr on. */
void SioxRamReadMultEx(int BusH, int GroupAddress, int StationAddress, int ParameterNr, int ParameterCount, int *Parameter, int *Silent)
{
    for (int i = 0; i < ParameterCount; i++) SioxRamReadEx(BusH, GroupAddress, StationAddress, ParameterNr + i, &Parameter[i], Silent);
}

void SioxEepromReadMultEx(int BusH, int GroupAddress, int StationAddress, int ParameterNr, int ParameterCount, int *Parameter, int *Silent)
{
    for (int i = 0; i < ParameterCount; i++) SioxEepromReadEx(BusH, GroupAddress, StationAddress, ParameterNr + i, &Parameter[i], Silent);
}

void SioxRamWriteEx(int BusH, int GroupAddress, int StationAddress, int ParameterNr, int Parameter, int *Silent)
{
    Station *st = station(BusH, GroupAddress, StationAddress, Silent);
    if (st && param(ParameterNr)) st->ram[ParameterNr] = Parameter;
}

void SioxRamWrite(int BusH, int Address, int ParameterNr, int Parameter, int *Silent) { SioxRamWriteEx(BusH, 0, Address, ParameterNr, Parameter, Silent); }

void SioxMemoryWriteEx(int BusH, int GroupAddress, int StationAddress, int ParameterNr, int Parameter, int *Silent)
{
    Station *st = station(BusH, GroupAddress, StationAddress, Silent);
    if (st && param(ParameterNr)) st->ram[ParameterNr] = st->eeprom[ParameterNr] = Parameter;
}

static void bit(int *value, int BitNr, int State) { if (State) *value |= 1 << BitNr; else *value &= ~(1 << BitNr); }

void SioxRamBitEx(int BusH, int GroupAddress, int StationAddress, int ParameterNr, int BitNr, int State, int *Silent)
{
    Station *st = station(BusH, GroupAddress, StationAddress, Silent);
    if (st && param(ParameterNr) && BitNr >= 0 && BitNr < 32) bit(&st->ram[ParameterNr], BitNr, State);
}

void SioxMemoryBitEx(int BusH, int GroupAddress, int StationAddress, int ParameterNr, int BitNr, int State, int *Silent)
{
    Station *st = station(BusH, GroupAddress, StationAddress, Silent);
    if (st && param(ParameterNr) && BitNr >= 0 && BitNr < 32) { bit(&st->ram[ParameterNr], BitNr, State); st->eeprom[ParameterNr] = st->ram[ParameterNr]; }
}

void SioxMemTextEx(int BusH, int GroupAddress, int StationAddress, int ParameterNr, char *Inp1, char *Inp2, int *Silent)
{
    Station *st = station(BusH, GroupAddress, StationAddress, Silent);
    Inp1[0] = Inp2[0] = 0;
    if (st && param(ParameterNr)) { sprintf(Inp1, "Parameter %d", ParameterNr); sprintf(Inp2, "RAM %d EEPROM %d", st->ram[ParameterNr], st->eeprom[ParameterNr]); }
}

void SioxEnquiryEx(int BusH, int GroupAddress, int StationAddress, char *Enquiry, int *Silent)
{
    Station *st = station(BusH, GroupAddress, StationAddress, Silent);
    Enquiry[0] = 0;
    if (st) sprintf(Enquiry, "SIOX stand-in module, group %d, station %d", GroupAddress, StationAddress);
}

void SendChar(int BusH, int Data)
{
    Bus *b = bus(BusH);
    if (b && b->lineLen < TEXT) b->line[b->lineLen++] = (char)Data;
}

void SendString(int BusH, const char *Data, int Count)
{
    for (int i = 0; Data && i < Count && Data[i]; i++) SendChar(BusH, Data[i]);
}

int CharReceived(int BusH) { Bus *b = bus(BusH); return b ? b->lineLen : 0; }

int GetChar(int BusH, int *Error)
{
    Bus *b = bus(BusH);
    if (!b || b->lineLen == 0) { *Error = 1; return 0; }
    int c = (unsigned char)b->line[0];
    memmove(b->line, b->line + 1, --b->lineLen);
    *Error = 0;
    return c;
}

int GetString(int BusH, char *Data, int Max, int64_t Timeout)
{
    Bus *b = bus(BusH);
    int n = 0;
    if (b && Max > 0)
    {
        n = b->lineLen < Max - 1 ? b->lineLen : Max - 1;
        memcpy(Data, b->line, n);
        memmove(b->line, b->line + n, b->lineLen -= n);
    }
    if (Max > 0) Data[n] = 0;
    return n;
}

int GetSioxUserCount(void)
{
    int n = 0;
    for (int h = 1; h <= MAX_BUS; h++) n += buses[h].open;
    return n;
}

/* Index counts the open buses from 0. */
void GetSioxUser(int Index, char *Name, int NameMax, char *Port, int PortMax, int *Baudrate)
{
    *Baudrate = 0;
    if (NameMax > 0) Name[0] = 0;
    if (PortMax > 0) Port[0] = 0;
    for (int h = 1; h <= MAX_BUS; h++)
        if (buses[h].open && Index-- == 0)
        {
            if (NameMax > 0) snprintf(Name, NameMax, "SIOX bus %d", h);
            if (PortMax > 0) snprintf(Port, PortMax, "%s", buses[h].port);
            *Baudrate = buses[h].baud;
            return;
        }
}

/* Number of stations that answer to the module type; the stand-in's modules take every type. */
int SioxSelect(int BusH, const char *ModType) { return bus(BusH) ? STATIONS - 1 : 0; }
int SioxSelectGroup(int BusH, int Group, int All) { return bus(BusH) && Group >= 0 && Group < GROUPS ? 0 : -1; }
int SioxExists(int BusH, int GroupAddress) { return bus(BusH) && GroupAddress >= 0 && GroupAddress < GROUPS ? 1 : 0; }
int SioxAddressCommand(int BusH, int GroupAddress, int StationAddress) { int silent; station(BusH, GroupAddress, StationAddress, &silent); return silent ? 1 : 0; }
